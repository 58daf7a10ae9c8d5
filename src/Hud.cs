/*
 * Builds and runs the screen-space UI. It shows a required-item label with icon and progress
 * count, and an item legend at the top right. It holds a hidden level-complete image with a
 * next-level button. A bottom hotbar has five buttons that each put a fresh placeable object in
 * the player's hand. Initialize lays out controls from the viewport size and registers them with a
 * UiManager that updates and draws them. SetLevelInformation swaps the goal icon, and Update
 * refreshes the count and toggles the completion controls from GameManager.Win.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zxenlib;
using Zxenlib.UI;

namespace ShapeShipper
{
    public class Hud
    {
        private UiManager _uiManager;

        public static Hud Instance { get; private set; }

        /// <summary>
        /// Reads through the static Instance, so it only works after a Hud has been constructed and
        /// initialized.
        /// </summary>
        public static bool MouseIsOverUi
        {
            get { return Instance._uiManager.MouseIsOverUi; }
        }

        private GameManager _gMan;

        private Label _completionCountLabel;
        private Label _requiredItemLabel;
        private Label _requiredItemCountLabel;
        private Image _legend;
        private Image _requiredItemIcon;
        private Image _levelCompleteImage;

        private Button _beltButton;
        private Button _cylinderTransmuter;
        private Button _prismTransmuter;
        private Button _sphereTransmuter;
        private Button _pyramidTransmuter;

        private Button _nextLevelButton;

        private int _padding = 6;

        public Hud(GameManager gameManager)
        {
            Instance = this;
            _gMan = gameManager;
        }

        public void Initialize()
        {
            _uiManager = new UiManager();

            // Half the viewport width: the horizontal centre for centred controls.
            int viewCenterX = Camera2D.Main.ViewportRect.Width / 2;
            int viewHeight = Camera2D.Main.ViewportRect.Height;

            _completionCountLabel = new Label(Game1.UiFont10, "COMPLETION_LABEL");
            _completionCountLabel.SetPosition(new Vector2(0 + 5, 0 + 10));

            _levelCompleteImage = new Image("levelcomplete", "atlas");
            // Centres the image in the viewport: x is centre minus half its width, y is half the
            // height minus half its height. For example, a 100-pixel-wide image in a
            // 480-pixel-wide view starts at x = 190.
            _levelCompleteImage.SetPosition(new Vector2(viewCenterX - _levelCompleteImage.UiSprite.SourceRect.Width / 2, viewHeight / 2 - _levelCompleteImage.UiSprite.SourceRect.Height / 2));
            _levelCompleteImage.IsEnabled = false;
            _uiManager.RegisterControl(_levelCompleteImage);

            _nextLevelButton = new Button("newgamebutton", "newgamebuttonhover", "atlas");
            // Centred horizontally and placed just below the level-complete image, with one
            // padding gap between them.
            _nextLevelButton.SetPosition(new Vector2(viewCenterX - _nextLevelButton.Bounds.Width / 2, _levelCompleteImage.Bounds.Bottom + _padding));
            _nextLevelButton.IsEnabled = false;
            // Resetting calls SetWorld, which clears Win, so the next Update hides this button and
            // the image again.
            _nextLevelButton.OnClick = button => { GameManager.Instance.ResetWorld(); };
            _uiManager.RegisterControl(_nextLevelButton);

            _legend = new Image("itemlegend", "atlas");
            // Right-aligned, with padding from the right and top edges.
            _legend.SetPosition(new Vector2(Camera2D.Main.ViewportRect.Width - _legend.UiSprite.SourceRect.Width - _padding, 0 + _padding));
            _uiManager.RegisterControl(_legend);

            _requiredItemLabel = new Label(Game1.UiFont14, "Required Item: ");
            _requiredItemLabel.SetPosition(new Vector2(0 + _padding, 0 + _padding));
            _uiManager.RegisterControl(_requiredItemLabel);

            // Starts empty and unpositioned. SetLevelInformation places it once the goal icon's
            // width is known, and Update fills in the text.
            _requiredItemCountLabel = new Label(Game1.UiFont14, "");
            _uiManager.RegisterControl(_requiredItemCountLabel);

            //Hotbar
            List<Button> buttons = new List<Button>();

            _beltButton = new Button("belticon", "belticon", "atlas");
            // Each hotbar handler disables and destroys any object still in hand before creating a
            // new one. This keeps only one unplaced object, and it matches keys 1 to 5 in
            // PlayerInput.
            _beltButton.OnClick = button =>
            {
                Player p = GameManager.Instance.Player;
                if (p.ObjectToPlace != null)
                {
                    p.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(p.ObjectToPlace.Parent);
                }

                GameObject obj = Conveyor.CreateNewConveyorGameObject();
                p.ObjectToPlace = obj.GetComponentOfType<Conveyor>();
            };
            buttons.Add(_beltButton);

            _cylinderTransmuter = new Button("cylindertransmutericon", "cylindertransmutericon", "atlas");
            _cylinderTransmuter.OnClick = button =>
            {
                Player p = GameManager.Instance.Player;
                if (p.ObjectToPlace != null)
                {
                    p.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(p.ObjectToPlace.Parent);
                }

                GameObject obj = TransumterComponent.CreatenewTransmuterGameObject("cylinderitem");
                p.ObjectToPlace = obj.GetComponentOfType<TransumterComponent>();
            };
            buttons.Add(_cylinderTransmuter);

            _prismTransmuter = new Button("prismtransmutericon", "prismtransmutericon", "atlas");
            _prismTransmuter.OnClick = button =>
            {
                Player p = GameManager.Instance.Player;
                if (p.ObjectToPlace != null)
                {
                    p.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(p.ObjectToPlace.Parent);
                }

                GameObject obj = TransumterComponent.CreatenewTransmuterGameObject("prismitem");
                p.ObjectToPlace = obj.GetComponentOfType<TransumterComponent>();
            };
            buttons.Add(_prismTransmuter);

            _sphereTransmuter = new Button("spheretransmutericon", "spheretransmutericon", "atlas");
            _sphereTransmuter.OnClick = button =>
            {
                Player p = GameManager.Instance.Player;
                if (p.ObjectToPlace != null)
                {
                    p.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(p.ObjectToPlace.Parent);
                }

                GameObject obj = TransumterComponent.CreatenewTransmuterGameObject("sphereitem");
                p.ObjectToPlace = obj.GetComponentOfType<TransumterComponent>();
            };
            buttons.Add(_sphereTransmuter);

            _pyramidTransmuter = new Button("pyramidtransmutericon", "pyramidtransmutericon", "atlas");
            _pyramidTransmuter.OnClick = button =>
            {
                Player p = GameManager.Instance.Player;
                if (p.ObjectToPlace != null)
                {
                    p.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(p.ObjectToPlace.Parent);
                }

                GameObject obj = TransumterComponent.CreatenewTransmuterGameObject("pyramiditem");
                p.ObjectToPlace = obj.GetComponentOfType<TransumterComponent>();
            };
            buttons.Add(_pyramidTransmuter);

            // Each button is stepped 64 + 6 = 70 pixels apart. The row starts at centre minus 70 *
            // 5 / 2 = 175, so the buttons sit at centre -175, -105, -35, +35 and +105. Each one is
            // raised from the bottom edge by its height plus the padding.
            int spacer = 64 + _padding;
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].SetPosition(new Vector2(viewCenterX - (spacer * buttons.Count / 2) + (spacer * i), viewHeight - (buttons[i].Bounds.Height + _padding)));
                _uiManager.RegisterControl(buttons[i]);
            }
        }

        /// <summary>
        /// Removes and disposes the previous goal icon so repeated resets do not stack icons. The
        /// new icon goes right of the label, and the count label goes right of the icon, both
        /// top-aligned with the label.
        /// </summary>
        public void SetLevelInformation(string requiredProduct, int requiredCount)
        {
            if (_requiredItemIcon != null)
            {
                _uiManager.UnRegisterControl(_requiredItemIcon);
                _requiredItemIcon.Dispose();
                _requiredItemIcon = null;
            }

            _requiredItemIcon = new Image(requiredProduct, "atlas");
            _requiredItemIcon.SetPosition(
                new Vector2(_requiredItemLabel.Bounds.Right + _padding, _requiredItemLabel.Bounds.Y));
            _uiManager.RegisterControl(_requiredItemIcon);

            _requiredItemCountLabel.SetPosition(
                new Vector2(_requiredItemIcon.Bounds.Right + _padding, _requiredItemLabel.Bounds.Y));
        }

        public void Update(float deltaTime)
        {
            if (_gMan.Ender != null)
            {
                // Rewritten every frame as "received / required", for example "3 / 12".
                _requiredItemCountLabel.Text = _gMan.Ender.ItemsReceived + " / " + _gMan.Ender.RequiredCount;
            }

            // Both flags are set on every update, so the completion controls follow Win directly.
            if (_gMan.Win)
            {
                _levelCompleteImage.IsEnabled = true;
                _nextLevelButton.IsEnabled = true;
            }
            else
            {
                _levelCompleteImage.IsEnabled = false;
                _nextLevelButton.IsEnabled = false;
            }

            // The UiManager runs after the enabled flags are set for this frame.
            _uiManager.Update(deltaTime);
        }

        public void Draw(SpriteBatch sb)
        {
            _uiManager.Draw(sb);
        }
    }
}
