/*
 * Full-screen page that draws a title at the top of the title-safe area and a footer line at its
 * bottom; both slide out of and back into place during screen transitions. The footer cycles
 * through a list of strings, advancing every five seconds while the screen is active. Derived
 * screens replace or extend that list through the protected helpers. LoadContent must run before
 * Draw or the ContentTitle setter, because it resolves the safe area, fonts, input and audio
 * services and builds the footer TextElement. Cancel input plays a sound and exits the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThraeX.Input;
using XELibrary;
using XELibrary.Fonts;
using XELibrary.ScreenManager;
using System;
using System.Collections.Generic;

namespace RockBlaster.Screens
{
    /// <summary>
    /// Displays a fullscreen page of content.
    /// </summary>
    internal class ContentScreen : GameScreen
    {
        #region Fields

        SpriteFont titleSpriteFont;
        SpriteFont textSpriteFont;
        SpriteFont xboxControllerGlyphSpriteFont;

        string contentTitle;
        Vector2 contentTitleLocation;
        Vector2 contentTitleShadowLocation;
        Vector2 contentTitleStringSize;

        // Current footer element display time tracking
        TimeSpan currentContentFooterItemTime;
        /// <summary>
        /// Display time for each footer string. The countdown in currentContentFooterItemTime is
        /// reset to this after every advance.
        /// </summary>
        readonly TimeSpan DEFAULT_CONTENT_FOOTER_ITEM_TIME = new TimeSpan(0, 0, 5);
        int contentFooterStringIndex;
        List<string> contentFooterStrings;
        Vector2 contentFooterLocation;
        Vector2 contentFooterShadowLocation;
        TextElement contentFooterTextElement;
        /// <summary>
        /// Left edge of the centred footer. It is recomputed whenever the footer text changes,
        /// because the text's width changes with it.
        /// </summary>
        int contentFooterHorizontalPosition;

        Rectangle titleSafeArea;

        IAudioManager audioManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="contentTitle">The title of the content.</param>
        public ContentScreen(string contentTitle)
        {
            this.contentTitle = contentTitle;
            contentFooterStrings = new List<string>();
            contentFooterStringIndex = 0;

            // Starting the countdown full means the first footer string shows for five seconds
            // before the first advance.
            currentContentFooterItemTime = DEFAULT_CONTENT_FOOTER_ITEM_TIME;

            // These half-second transitions drive TransitionPosition and TransitionAlpha, which
            // Draw uses to slide and fade the title and footer.
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            ControllerService = (IControllerService)ScreenManager.Game.Services.GetService(typeof(IControllerService));
            audioManager = (IAudioManager)ScreenManager.Game.Services.GetService(typeof(IAudioManager));

            IViewportConfigurationService viewportConfigurationService = (IViewportConfigurationService)ScreenManager.Game.Services.GetService(typeof(IViewportConfigurationService));
            // The safe area is read from the default viewport once here and cached. All later
            // layout, including ContentTitle changes, uses this cached rectangle.
            titleSafeArea = viewportConfigurationService.DefaultViewport.GetTitleSafeArea();

            titleSpriteFont = ScreenManager.DefaultTitleFont;
            textSpriteFont = ScreenManager.DefaultTextFont;
            xboxControllerGlyphSpriteFont = ScreenManager.XboxControllerGlyphFont;

            contentTitleStringSize = ScreenManager.DefaultTitleFont.MeasureString(contentTitle);
            // Draw overwrites the Y from this call every frame, so only its X placement lasts.
            contentTitleLocation = titleSafeArea.GetFontPositionFor(ScreenManager.DefaultTitleFont, contentTitle,
                TextAnchor.TopCenter, GameConstants.DEFAULT_MENU_SCREEN_FONT_SCALE);

            // The default footer is appended to whatever the list already holds, and the element
            // shows the string at the current index, normally 0.
            contentFooterStrings.Add(UIScreenStrings.ContentScreenDefaultFooter);
            contentFooterTextElement = new TextElement(textSpriteFont, xboxControllerGlyphSpriteFont, contentFooterStrings[contentFooterStringIndex]);
            contentFooterTextElement.ButtonScale = 0.5f;

            // Centres the footer horizontally. With a safe area at X 64 that is 1152 wide and a
            // 400-pixel footer, the left edge is 64 + 376 = 440.
            contentFooterHorizontalPosition = titleSafeArea.X + (titleSafeArea.Width - (int)contentFooterTextElement.StringWidth()) / 2;
            contentFooterLocation = new Vector2(contentFooterHorizontalPosition, 0);

            base.LoadContent();
        }

        /// <summary>
        /// Set the screen title, to update position
        /// </summary>
        protected string ContentTitle
        {
            get { return contentTitle; }
            set
            {
                contentTitle = value;
                // Setting the title re-measures it and recomputes its anchored position, so new
                // text stays centred. This depends on the titleSafeArea captured in LoadContent.
                contentTitleStringSize = ScreenManager.DefaultTitleFont.MeasureString(contentTitle);
                contentTitleLocation = titleSafeArea.GetFontPositionFor(ScreenManager.DefaultTitleFont, contentTitle,
                    TextAnchor.TopCenter, GameConstants.DEFAULT_MENU_SCREEN_FONT_SCALE);
            }
        }

        protected Rectangle TitleSafeArea
        {
            get { return titleSafeArea; }
        }

        protected IControllerService ControllerService { get; private set; }
        /// <summary>
        /// Fetched from the controller service on every access rather than cached, so it follows
        /// whichever mapper is currently active and can be null.
        /// </summary>
        protected GameInputMapper ActiveGameInputMapper => ControllerService.GetActiveGameInputMapper();

        /// <summary>
        /// Adds a string to the end of the set of content screen footer strings.
        ///
        /// The screen will iterate over the footer strings to display each one in turn
        /// </summary>
        /// <param name="stringToAdd"></param>
        protected void AddStringToContentStringsList(string stringToAdd)
        {
            contentFooterStrings.Add(stringToAdd);
        }

        /// <summary>
        /// Removes all strings from the content footer display set.
        /// </summary>
        protected void ClearAllContentStrings()
        {
            // Leaves the list empty with the index at 0. A string must be added before the footer
            // timer next expires, because the advance indexes into the list.
            contentFooterStrings.Clear();
            contentFooterStringIndex = 0;
        }

        /// <summary>
        /// Clears all content footer strings and replace it with the given string.
        /// </summary>
        /// <param name="stringToAdd"></param>
        protected void ReplaceAllContentStringsWith(string stringToAdd)
        {
            // Clearing, adding and refreshing in this order makes the new string show immediately
            // instead of at the next advance. The countdown is not reset, so the following advance
            // may come sooner than five seconds.
            ClearAllContentStrings();
            AddStringToContentStringsList(stringToAdd);
            UpdateCurrentContentFooterString();
        }

        public override void HandleInput()
        {
            // Without an active mapper, no input is handled at all.
            if (ActiveGameInputMapper == null)
                return;

            if (ActiveGameInputMapper.MenuCancel)
            {
                // The sound is requested before ExitScreen starts the transition off.
                audioManager.PlaySound("lyden-ggui03-reverse");
                ExitScreen();
            }
        }

        /// <summary>
        /// Updates the state of this object.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The footer timer only runs while the screen is active, so a covered screen keeps its
            // current footer string.
            if (IsActive)
            {
                currentContentFooterItemTime -= gameTime.ElapsedGameTime;
                // Time carried past zero is discarded. The countdown is reset to a full five
                // seconds, not five seconds minus the overshoot.
                if (currentContentFooterItemTime <= TimeSpan.Zero)
                {
                    contentFooterStringIndex++;
                    // Wraps to the first string. With three strings, the index runs 0, 1, 2, 0.
                    if (contentFooterStringIndex >= contentFooterStrings.Count)
                    {
                        contentFooterStringIndex = 0;
                    }
                    UpdateCurrentContentFooterString();
                    currentContentFooterItemTime = DEFAULT_CONTENT_FOOTER_ITEM_TIME;
                }
            }
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.DefaultTitleFont;

            Color normalColor = new Color(192, 192, 192, TransitionAlpha);
            Color shadowColor = new Color(GameConstants.TEXT_SHADOW_COLOR, TransitionAlpha / 2);

            // Make the header slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2) * 100f;
            // The title moves up and the footer moves down by the same offset. At
            // TransitionPosition 0.5, the offset is 0.25 × 100 = 25 pixels.
            contentTitleLocation.Y = titleSafeArea.Y - transitionOffset;
            contentTitleShadowLocation = Vector2.Add(contentTitleLocation, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

            // Bottom-aligns the footer by subtracting its height from the safe area's bottom edge
            // before adding the slide offset.
            contentFooterLocation.Y = titleSafeArea.Bottom - (int)contentFooterTextElement.StringHeight() + transitionOffset;
            contentFooterShadowLocation = Vector2.Add(contentFooterLocation, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

            // Deferred sorting draws in call order, so each shadow is drawn before its text to
            // appear beneath it.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.DrawString(font, contentTitle, contentTitleShadowLocation, shadowColor);
            spriteBatch.DrawString(font, contentTitle, contentTitleLocation, normalColor); 

            // A single TextElement is drawn twice, first in shadow colour at the offset position
            // and then normally, by reassigning its Color and Position each frame.
            contentFooterTextElement.Color = shadowColor;
            contentFooterTextElement.Position = contentFooterShadowLocation;
            contentFooterTextElement.Draw(spriteBatch);

            contentFooterTextElement.Color = normalColor;
            contentFooterTextElement.Position = contentFooterLocation;
            contentFooterTextElement.Draw(spriteBatch);

            spriteBatch.End();
        }

        private void UpdateCurrentContentFooterString()
        {
            // The index must be within the list. The footer is recentred because the new text's
            // width can differ.
            contentFooterTextElement.Text = contentFooterStrings[contentFooterStringIndex];
            contentFooterHorizontalPosition = titleSafeArea.X + (titleSafeArea.Width - (int)contentFooterTextElement.StringWidth()) / 2;
            contentFooterLocation.X = contentFooterHorizontalPosition;    
        }
    }
}
