/*
 * Draws a clickable button as a background sprite chosen by its selected state, an optional hover
 * overlay on top, and a caption centered in its rectangle with a black drop shadow; callers set
 * Selected and Hover and then call Draw inside an active SpriteBatch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public class Button
    {
        /// <summary>
        /// Screen-space rectangle that every sprite is stretched to and that the caption is
        /// centered in.
        /// </summary>
        private Rectangle _source;
        private string _text;

        private Texture2D _selectedSprite;
        private Texture2D _notSelectedSprite;
        private Texture2D _hoverSprite;

        private SpriteFont _font;

        private bool _selected;
        private bool _hover;

        /// <summary>
        /// Starts true in both constructors; Draw does not read it.
        /// </summary>
        private bool _enabled;
        
        public Rectangle Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        public bool Hover
        {
            get { return _hover; }
            set { _hover = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Leaves every texture and the font null, so the button needs textures and a font before
        /// Draw can render it.
        /// </summary>
        public Button()
        {
            _source.X = 0;
            _source.Y = 0;
            _source.Width = 0;
            _source.Height = 0;
            _text = Global.EMPTY_STRING;
            _selectedSprite = null;
            _notSelectedSprite = null;
            _hoverSprite = null;
            _font = null;
            _selected = false;
            _hover = false;
            _enabled = true;
        }
        public Button(Rectangle r, string t, Texture2D s, Texture2D n, Texture2D h, SpriteFont f)
        {
            _source = r;
            _text = t;
            _selectedSprite = s;
            _notSelectedSprite = n;
            _hoverSprite = h;
            _selected = false;
            _hover = false;
            _font = f;
            _enabled = true;
        }

        public void Draw(SpriteBatch sb)
        {
            // Center of the rectangle, e.g. (100,50,200,40) gives (200,70).
            Vector2 pos = new Vector2(_source.X + _source.Width * 0.5f, _source.Y + _source.Height * 0.5f);
            // Half the caption size, used as the DrawString origin so the text is centered on pos:
            // an 80x20 caption gets origin (40,10) and spans x 160 to 240.
            Vector2 center = _font.MeasureString(_text) * 0.5f;
            Color color = Color.White;
            if (!_selected)
            {
                sb.Draw(_notSelectedSprite, _source, Color.White);
                color = Color.Gray;
            }
            else
            {
                sb.Draw(_selectedSprite, _source, Color.White);
                color = Color.White;
            }

            // Drawn after the base sprite so the hover image overlays it.
            if (_hover)
            {
                sb.Draw(_hoverSprite, _source, Color.White);
            }
            // The shadow is drawn first, 2 pixels down and right, so the colored caption drawn
            // next sits on top of it.
            sb.DrawString(_font, _text, new Vector2(pos.X + 2, pos.Y + 2), Color.Black, 0, center, 1, SpriteEffects.None, 0);
            sb.DrawString(_font, _text, new Vector2(pos.X, pos.Y), color, 0, center, 1, SpriteEffects.None, 0);

        }
    }
}
