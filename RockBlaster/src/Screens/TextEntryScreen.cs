/*
 * Lets the player spell a name one character at a time by scrolling through the printable ASCII
 * characters from space to tilde, then passes the finished text to a SaveTextEntry callback.
 * HandleInput changes the candidate character, appends or deletes characters in a StringBuilder
 * capped at the requested length, or accepts the name and exits. Draw shows the entered text in
 * white with the candidate character in yellow just after it, over a dimmed backdrop. Meanwhile
 * the footer cycles through four instruction strings. The active input mapper must be a
 * MeteorSwarmInputMapper, since it is cast to that type during loading.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using XELibrary.ScreenManager;

namespace RockBlaster.Screens
{
    /// <summary>
    /// This screen implements the text entry screen that is displayed when
    /// the player gets a new high score.
    /// </summary>
    internal class TextEntryScreen : ContentScreen
    {
        #region Fields

        /// <summary>
        /// The candidate character ranges over ' ' to '~' inclusive and wraps at both ends.
        /// </summary>
        private const char startingCharacter = ' ';
        private const char endingCharacter = '~';
        private const char defaultCharacter = 'A';

        private readonly TimeSpan TIME_BEFORE_MENU_CHANGE = new TimeSpan(0, 0, 0, 0, 120);

        ContentManager content;
        private readonly SaveTextEntry saveTextEntry;
        private readonly StringBuilder enteredTextStringBuilder;
        private char currentSelection;
        private string fullTextDisplayString = "";
        private string currentSelectionString = "";
        private SpriteFont enteredTextFont;

        MeteorSwarmInputMapper activeMeteorSwarmInputMapper;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextEntryScreen(string screenTitle, int maxLength, SaveTextEntry saveTextEntry)
            : base(screenTitle)
        {
            this.saveTextEntry = saveTextEntry;

            // The builder starts with capacity 0 and a MaxCapacity of maxLength. The Length check
            // before each Append keeps it within that maximum, since exceeding it would throw.
            enteredTextStringBuilder = new StringBuilder(0, maxLength);

            currentSelection = defaultCharacter;
            currentSelectionString = new string(currentSelection, 1);
            // fullTextDisplayString is used only to anchor the text position in Draw.
            fullTextDisplayString = enteredTextStringBuilder + currentSelectionString;
        }
        #endregion

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            enteredTextFont = content.Load<SpriteFont>(@"Fonts\PressStart-18-Regular");

            // The cast is made once here, so this screen keeps the mapper that was active at load
            // time.
            activeMeteorSwarmInputMapper = (MeteorSwarmInputMapper)ActiveGameInputMapper;

            // Replacing first removes the ContentScreen default footer and shows the choose-letter
            // hint at once; the other three hints then follow in turn.
            ReplaceAllContentStringsWith(UIScreenStrings.TextEntryScreenFooterChooseLetter);
            AddStringToContentStringsList(UIScreenStrings.TextEntryScreenFooterEnterLetter);
            AddStringToContentStringsList(UIScreenStrings.TextEntryScreenFooterDeleteLetter);
            AddStringToContentStringsList(UIScreenStrings.TextEntryScreenFooterAcceptName);
        }

        /// <summary>
        /// Responds to user input, moving between options.
        /// </summary>
        public override void HandleInput()
        {
            // Change the current selection
            if (activeMeteorSwarmInputMapper.HighScoreScrollUpTap
                || activeMeteorSwarmInputMapper.HighScoreScrollUpTime >= GameConstants.TIME_BEFORE_NEXT_MENU_CHANGE)
            {
                // Scrolling up moves to the previous character code. Decrementing space (32) gives
                // 31, which wraps to '~'. Either a tap or a hold past TIME_BEFORE_NEXT_MENU_CHANGE
                // triggers a step, and ResetMenuPresses is called after each step.
                currentSelection--;

                if (currentSelection < startingCharacter)
                {
                    currentSelection = endingCharacter;
                }

                currentSelectionString = new string(currentSelection, 1);
                fullTextDisplayString = enteredTextStringBuilder + currentSelectionString;

                activeMeteorSwarmInputMapper.ResetMenuPresses();
            }
            // Change the current selection
            else if (activeMeteorSwarmInputMapper.HighScoreScrollDownTap
                || activeMeteorSwarmInputMapper.HighScoreScrollDownTime >= GameConstants.TIME_BEFORE_NEXT_MENU_CHANGE)
            {
                // Scrolling down moves to the next character code and wraps from '~' back to
                // space.
                currentSelection++;

                if (currentSelection > endingCharacter)
                {
                    currentSelection = startingCharacter;
                }

                currentSelectionString = new string(currentSelection, 1);
                fullTextDisplayString = enteredTextStringBuilder + currentSelectionString;

                activeMeteorSwarmInputMapper.ResetMenuPresses();
            }

            // Accept the current character
            if (activeMeteorSwarmInputMapper.HighScoreEnterLetter
                && enteredTextStringBuilder.Length < enteredTextStringBuilder.MaxCapacity)
            {
                // Only one of append, delete or accept happens per call, in that priority.
                // Appending silently does nothing once the name reaches its maximum length.
                enteredTextStringBuilder.Append(currentSelection);
            }
            else if (activeMeteorSwarmInputMapper.HighScoreDeleteLetter
                && enteredTextStringBuilder.Length > 0)
            {
                enteredTextStringBuilder.Remove(enteredTextStringBuilder.Length - 1, 1);
            }
            else if (activeMeteorSwarmInputMapper.HighScoreAccept)
            {
                // The callback receives the text as entered, which may be empty, and then the
                // screen exits. ContentScreen's cancel handling does not apply here, because
                // base.HandleInput is not called.
                saveTextEntry(enteredTextStringBuilder.ToString());
                ExitScreen();
            }
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Dims the screens behind before the title and footer are drawn on top.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);

            Color normalColor = new Color(255, 255, 255, TransitionAlpha);
            Color changingColor = new Color(255, 255, 0, TransitionAlpha);

            Vector2 displayStartPosition = TitleSafeArea.GetPixelAlignedFontPositionFor(enteredTextFont, 
                fullTextDisplayString, TextAnchor.Left);
            
            Vector2 currentSelectionDrawPosition = displayStartPosition;
            // The candidate character starts where the entered text ends, measured with the same
            // font. With "BOB" entered, it is drawn immediately after the second B.
            currentSelectionDrawPosition.X += enteredTextFont.MeasureString(enteredTextStringBuilder).X;

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            ScreenManager.SpriteBatch.DrawString(enteredTextFont, enteredTextStringBuilder, displayStartPosition, normalColor);
            ScreenManager.SpriteBatch.DrawString(enteredTextFont, currentSelectionString, currentSelectionDrawPosition, changingColor);

            ScreenManager.SpriteBatch.End();
        }
    }
}
