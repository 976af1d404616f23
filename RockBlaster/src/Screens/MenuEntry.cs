#region File Description
//-----------------------------------------------------------------------------
// MenuEntry.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace RockBlaster.Screens
{
    /// <summary>
    /// A single entry of a MenuScreen. The entry raises Selected when chosen and
    /// Incremented / Decremented when its value is changed with left or right.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>
        /// Fades from 0 to 1 while the entry is selected, and back when it is not.
        /// </summary>
        private float selectionFade;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Whether a handler is attached to Selected.
        /// </summary>
        public bool HasSelectedEvent
        {
            get { return Selected != null; }
        }

        /// <summary>
        /// Whether a handler is attached to Incremented.
        /// </summary>
        public bool HasIncrementedEvent
        {
            get { return Incremented != null; }
        }

        /// <summary>
        /// Whether a handler is attached to Decremented.
        /// </summary>
        public bool HasDecrementedEvent
        {
            get { return Decremented != null; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<EventArgs> Selected;

        /// <summary>
        /// Event raised when the menu entry's value is increased.
        /// </summary>
        public event EventHandler<EventArgs> Incremented;

        /// <summary>
        /// Event raised when the menu entry's value is decreased.
        /// </summary>
        public event EventHandler<EventArgs> Decremented;

        /// <summary>
        /// Raises the Selected event.
        /// </summary>
        public void OnSelectEntry()
        {
            if (Selected != null)
                Selected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the Incremented event.
        /// </summary>
        public void OnIncrement()
        {
            if (Incremented != null)
                Incremented(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the Decremented event.
        /// </summary>
        public void OnDecrement()
        {
            if (Decremented != null)
                Decremented(this, EventArgs.Empty);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.Text = text;
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the selection fade of the menu entry.
        /// </summary>
        public void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // A quarter of a second for a full fade either way.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the menu entry with its shadow; the selected entry fades to yellow.
        /// </summary>
        public void Draw(MenuScreen screen, Vector2 position, float scale, bool isSelected, GameTime gameTime)
        {
            SpriteBatch spriteBatch = screen.ScreenManager.SpriteBatch;
            SpriteFont font = screen.ScreenManager.DefaultTextFont;
            Color selectionColor = Color.Lerp(new Color(192, 192, 192), Color.Yellow, selectionFade);

            Color color = new Color(selectionColor.R, selectionColor.G, selectionColor.B, screen.TransitionAlpha);
            Color shadowColor = new Color(GameConstants.TEXT_SHADOW_COLOR, screen.TransitionAlpha / 2);

            spriteBatch.DrawString(font, Text, Vector2.Add(position, GameConstants.TEXT_SHADOW_OFFSET_VECTOR),
                shadowColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, Text, position, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Queries how much vertical space this menu entry takes up.
        /// </summary>
        public int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.DefaultTextFont.LineSpacing;
        }

        #endregion
    }
}
