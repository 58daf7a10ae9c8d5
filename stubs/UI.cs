// Stands in for the Zxenlib engine library, which the repository does not hold.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zxenlib.Graphics;

namespace Zxenlib.UI
{
    /// <summary>
    /// A screen-space control. Bounds follow its position and size; a disabled control is
    /// neither updated nor drawn.
    /// </summary>
    public abstract class UiControl
    {
        public Vector2 Position { get; private set; }
        public bool IsEnabled = true;

        public Rectangle Bounds => new Rectangle(Position.ToPoint(), Size);

        protected abstract Point Size { get; }

        public void SetPosition(Vector2 position)
        {
            Position = position;
        }

        public virtual void Update(float deltaTime) { }

        public abstract void Draw(SpriteBatch sb);
    }

    /// <summary>
    /// Text in a font.
    /// </summary>
    public class Label : UiControl
    {
        private readonly SpriteFont _font;

        public string Text;

        public Label(SpriteFont font, string text)
        {
            _font = font;
            Text = text;
        }

        protected override Point Size => _font.MeasureString(Text).ToPoint();

        public override void Draw(SpriteBatch sb)
        {
            sb.DrawString(_font, Text, Position, Color.White);
        }
    }

    /// <summary>
    /// An atlas sprite drawn from its top-left corner.
    /// </summary>
    public class Image : UiControl, IDisposable
    {
        public Sprite UiSprite { get; }

        public Image(string spriteName, string atlasId)
        {
            UiSprite = new Sprite(atlasId, spriteName) { OriginIsCenter = false };
        }

        protected override Point Size => UiSprite.SourceRect.Size;

        public override void Draw(SpriteBatch sb)
        {
            UiSprite.Draw(sb, Position, 0f);
        }

        public void Dispose()
        {
            UiSprite.Dispose();
        }
    }

    /// <summary>
    /// Shows its hover sprite while the mouse is over it and calls OnClick on a left click there.
    /// </summary>
    public class Button : UiControl
    {
        private readonly Sprite _sprite;
        private readonly Sprite _hoverSprite;
        private bool _hovered;

        public Action<Button> OnClick;

        public Button(string spriteName, string hoverSpriteName, string atlasId)
        {
            _sprite = new Sprite(atlasId, spriteName) { OriginIsCenter = false };
            _hoverSprite = new Sprite(atlasId, hoverSpriteName) { OriginIsCenter = false };
        }

        protected override Point Size => _sprite.SourceRect.Size;

        public override void Update(float deltaTime)
        {
            _hovered = Bounds.Contains(Input.MousePosition);
            if (_hovered && Input.GetButtonDown(0))
                OnClick(this);
        }

        public override void Draw(SpriteBatch sb)
        {
            (_hovered ? _hoverSprite : _sprite).Draw(sb, Position, 0f);
        }
    }

    /// <summary>
    /// Updates and draws the registered controls that are enabled.
    /// </summary>
    public class UiManager
    {
        private readonly List<UiControl> _controls = new List<UiControl>();

        public bool MouseIsOverUi => _controls.Any(control => control.IsEnabled && control.Bounds.Contains(Input.MousePosition));

        public void RegisterControl(UiControl control)
        {
            _controls.Add(control);
        }

        public void UnRegisterControl(UiControl control)
        {
            _controls.Remove(control);
        }

        public void Update(float deltaTime)
        {
            // A copy, because a click may swap controls, as a new level does.
            foreach (UiControl control in _controls.ToArray())
            {
                if (control.IsEnabled)
                    control.Update(deltaTime);
            }
        }

        public void Draw(SpriteBatch sb)
        {
            foreach (UiControl control in _controls)
            {
                if (control.IsEnabled)
                    control.Draw(sb);
            }
        }
    }
}
