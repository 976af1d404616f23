using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// Layout helpers: the title-safe area of a viewport and the top-left position that puts a
    /// string or texture at an anchor of a rectangle.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The viewport less a twentieth of its size on every side; 1280x720 gives 64, 36,
        /// 1152x648.
        /// </summary>
        public static Rectangle GetTitleSafeArea(this Viewport viewport)
        {
            Rectangle titleSafeArea = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            titleSafeArea.Inflate(-viewport.Width / 20, -viewport.Height / 20);
            return titleSafeArea;
        }

        public static Vector2 GetFontPositionFor(this Rectangle area, SpriteFont font, string text,
            TextAnchor anchor, float scale = 1.0f)
        {
            return GetPositionFor(area, font.MeasureString(text) * scale, anchor);
        }

        /// <summary>
        /// As GetFontPositionFor, whole pixels, moved down by line times the scaled line spacing.
        /// </summary>
        public static Vector2 GetPixelAlignedFontPositionFor(this Rectangle area, SpriteFont font, string text,
            TextAnchor anchor, float scale = 1.0f, int line = 0)
        {
            Vector2 position = GetFontPositionFor(area, font, text, anchor, scale);
            position.Y += line * font.LineSpacing * scale;
            return new Vector2((int)position.X, (int)position.Y);
        }

        public static Vector2 GetTexturePositionFor(Rectangle area, Texture2D texture, TextAnchor anchor, float scale)
        {
            return GetPositionFor(area, new Vector2(texture.Width, texture.Height) * scale, anchor);
        }

        /// <summary>
        /// Places a box of the given size so its anchor point meets the same point of the area.
        /// </summary>
        private static Vector2 GetPositionFor(Rectangle area, Vector2 size, TextAnchor anchor)
        {
            float left = area.Left;
            float center = area.Left + (area.Width - size.X) / 2;
            float right = area.Right - size.X;
            float top = area.Top;
            float middle = area.Top + (area.Height - size.Y) / 2;
            float bottom = area.Bottom - size.Y;

            switch (anchor)
            {
                case TextAnchor.TopLeft: return new Vector2(left, top);
                case TextAnchor.TopCenter: return new Vector2(center, top);
                case TextAnchor.TopRight: return new Vector2(right, top);
                case TextAnchor.Right: return new Vector2(right, middle);
                case TextAnchor.BottomRight: return new Vector2(right, bottom);
                case TextAnchor.BottomCenter: return new Vector2(center, bottom);
                case TextAnchor.BottomLeft: return new Vector2(left, bottom);
                case TextAnchor.Left: return new Vector2(left, middle);
                default: return new Vector2(center, middle);
            }
        }
    }
}
