using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary.Fonts
{
    /// <summary>
    /// One line of text in which a button marker, the button's name in braces such as "{A}" or
    /// "{Start}", is drawn with the controller glyph font at ButtonScale; the rest is drawn with
    /// the text font. Both parts are centred vertically on the line.
    /// </summary>
    public class TextElement
    {
        #region Fields
        private SpriteFont textFont;
        private SpriteFont buttonGlyphFont;
        #endregion

        #region Constructor
        public TextElement(SpriteFont textFont, SpriteFont buttonGlyphFont, string text)
        {
            this.textFont = textFont;
            this.buttonGlyphFont = buttonGlyphFont;
            this.Text = text;
            this.Color = Color.White;
            this.ButtonScale = 1.0f;
        }
        #endregion

        #region Properties
        public string Text { get; set; }
        public Color Color { get; set; }
        /// <summary>
        /// Top-left corner of the line.
        /// </summary>
        public Vector2 Position { get; set; }
        public float ButtonScale { get; set; }
        #endregion

        #region Public Methods
        public float StringWidth()
        {
            return Layout(null).X;
        }

        public float StringHeight()
        {
            return Layout(null).Y;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Layout(spriteBatch);
        }
        #endregion

        #region Layout
        /// <summary>
        /// Walks the text run by run, drawing each run when a sprite batch is given, and returns
        /// the line's width and height.
        /// </summary>
        private Vector2 Layout(SpriteBatch spriteBatch)
        {
            float glyphHeight = this.buttonGlyphFont.LineSpacing * this.ButtonScale;
            float height = Math.Max(this.textFont.LineSpacing, glyphHeight);
            float x = 0.0f;
            int start = 0;

            while (start < this.Text.Length)
            {
                int open = this.Text.IndexOf('{', start);
                int close = open < 0 ? -1 : this.Text.IndexOf('}', open);
                int end = close < 0 ? this.Text.Length : open;

                if (end > start)
                {
                    string run = this.Text.Substring(start, end - start);
                    if (spriteBatch != null)
                    {
                        spriteBatch.DrawString(this.textFont, run,
                            this.Position + new Vector2(x, (height - this.textFont.LineSpacing) / 2), this.Color);
                    }
                    x += this.textFont.MeasureString(run).X;
                }

                // An opening brace without a closing one is plain text and has been drawn above.
                if (close < 0)
                {
                    break;
                }

                string button = this.Text.Substring(open + 1, close - open - 1);
                if (spriteBatch != null)
                {
                    spriteBatch.DrawString(this.buttonGlyphFont, button,
                        this.Position + new Vector2(x, (height - glyphHeight) / 2), this.Color,
                        0.0f, Vector2.Zero, this.ButtonScale, SpriteEffects.None, 0.0f);
                }
                x += this.buttonGlyphFont.MeasureString(button).X * this.ButtonScale;
                start = close + 1;
            }

            return new Vector2(x, height);
        }
        #endregion
    }
}
