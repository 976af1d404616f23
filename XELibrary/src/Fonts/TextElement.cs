using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary.Fonts
{
    /// <summary>
    /// Text in which a button marker, the button's name in braces such as "{A}" or "{Start}", is
    /// drawn with the controller glyph font at ButtonScale; the rest is drawn with the text font.
    /// Both parts are centred vertically on their line, and each line break starts a new line.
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
        /// Top-left corner of the first line.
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
        /// Lays out the text line by line, drawing it when a sprite batch is given, and returns
        /// the width of the widest line and the height of all the lines.
        /// </summary>
        private Vector2 Layout(SpriteBatch spriteBatch)
        {
            float glyphHeight = this.buttonGlyphFont.LineSpacing * this.ButtonScale;
            float height = Math.Max(this.textFont.LineSpacing, glyphHeight);
            string[] lines = this.Text.Split('\n');
            float width = 0.0f;

            for (int line = 0; line < lines.Length; line++)
            {
                width = Math.Max(width, LayoutLine(spriteBatch, lines[line],
                    this.Position + new Vector2(0.0f, line * height), height, glyphHeight));
            }

            return new Vector2(width, height * lines.Length);
        }

        /// <summary>
        /// Walks one line run by run, drawing each run when a sprite batch is given, and returns
        /// the line's width.
        /// </summary>
        private float LayoutLine(SpriteBatch spriteBatch, string text, Vector2 position, float height, float glyphHeight)
        {
            float x = 0.0f;
            int start = 0;

            while (start < text.Length)
            {
                int open = text.IndexOf('{', start);
                int close = open < 0 ? -1 : text.IndexOf('}', open);
                int end = close < 0 ? text.Length : open;

                if (end > start)
                {
                    string run = text.Substring(start, end - start);
                    if (spriteBatch != null)
                    {
                        spriteBatch.DrawString(this.textFont, run,
                            position + new Vector2(x, (height - this.textFont.LineSpacing) / 2), this.Color);
                    }
                    x += this.textFont.MeasureString(run).X;
                }

                // An opening brace without a closing one is plain text and has been drawn above.
                if (close < 0)
                {
                    break;
                }

                string button = text.Substring(open + 1, close - open - 1);
                if (spriteBatch != null)
                {
                    spriteBatch.DrawString(this.buttonGlyphFont, button,
                        position + new Vector2(x, (height - glyphHeight) / 2), this.Color,
                        0.0f, Vector2.Zero, this.ButtonScale, SpriteEffects.None, 0.0f);
                }
                x += this.buttonGlyphFont.MeasureString(button).X * this.ButtonScale;
                start = close + 1;
            }

            return x;
        }
        #endregion
    }
}
