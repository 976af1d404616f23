/*
 * Shows a message, or a block of lines, in a translucent box inside the title safe area and fades
 * it out over three seconds. Queueing a message replaces whatever is on screen: it measures the
 * lines, positions the backdrop and restarts the fade. Each Update then scales the box, text and
 * shadow alphas by the share of fade time left, until the timer runs out and the window goes back
 * to waiting. Draw renders the backdrop, the shadows and the text only while a fade is running.
 * The state, colors, rectangle and line list are shared by all three steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using XELibrary;

namespace RockBlaster
{
    class FadingMessageWindow
    {
        /// <summary>
        /// Padding in pixels on each side of the text. The backdrop is therefore 40 pixels wider
        /// and taller than the measured lines, and the first line starts 20 pixels below the
        /// backdrop's top edge.
        /// </summary>
        private const int HINT_BACKGROUND_BUFFER = 20;

        /// <summary>
        /// Peak alphas at the start of a fade. Update multiplies each one by the fraction of fade
        /// time left, so the box never gets above 30% opacity while the text starts fully opaque.
        /// </summary>
        private const float HINT_BOX_OPACITY = 0.3f;
        private const float HINT_TEXT_OPACITY = 1.0f;
        private const float HINT_TEXT_SHADOW_OPACITY = 0.5f;

        /// <summary>
        /// Length of the fade. It is also the divisor of the scaling factor in Update, so it has to
        /// stay nonzero.
        /// </summary>
        private readonly TimeSpan HINT_BOX_FADE_TIME = new TimeSpan(0, 0, 3);

        private Texture2D hintBackdropTexture;

        /// <summary>
        /// X is the width of the widest line and Y is LineSpacing times the number of lines. Both
        /// are recomputed on every queue.
        /// </summary>
        private Vector2 messageLinesSize;

        private Rectangle hintBackdropRectangle;

        private Rectangle titleSafeArea;

        private SpriteFont font;
        /// <summary>
        /// WAITING_FOR_MESSAGES makes Update and Draw do nothing, and FADE_OUT_MESSAGE animates and
        /// draws. Any other value makes Update throw.
        /// </summary>
        private FadingMessageStatus messageStatus;

        private float currentHintBoxOpacity;
        private float currentHintTextOpacity;
        private float currentHintTextShadowOpacity;

        private Color hintBoxColor;
        private Color hintTextColor;
        private Color hintTextShadowColor;

        /// <summary>
        /// The window's own list of lines. The queue methods clear it and copy the strings in, so
        /// later changes to the caller's list don't reach it.
        /// </summary>
        private List<string> messageLines;

        /// <summary>
        /// Counts down from HINT_BOX_FADE_TIME by each frame's elapsed game time.
        /// </summary>
        private TimeSpan remainingDisplayTime;

        public FadingMessageWindow(Rectangle titleSafeArea, SpriteFont font, Texture2D backdropTexture)
        {
            this.titleSafeArea = titleSafeArea;
            this.font = font;

            hintBackdropTexture = backdropTexture;

            messageLines = new List<string>();

            messageStatus = FadingMessageStatus.WAITING_FOR_MESSAGES;
        }

        public void QueueMessageForDisplay(string message)
        {
            // Clearing first means a new message interrupts any fade in progress instead of
            // waiting behind it.
            messageLines.Clear();
            messageLines.Add(message);

            ConfigureMessagesForDisplay();
        }

        public void QueueMultilineMessageForDisplay(List<string> messages)
        {
            messageLines.Clear();
            messageLines.AddRange(messages);

            ConfigureMessagesForDisplay();
        }

        /// <summary>
        /// Recomputes the size and position of the backdrop from the current lines, resets the
        /// alphas and the timer, and switches the window into the fading state.
        /// </summary>
        private void ConfigureMessagesForDisplay()
        {
            messageLinesSize = Vector2.Zero;

            foreach (string message in messageLines)
            {
                Vector2 messageSize = font.MeasureString(message);

                // determine the size
                // width is the length of the longest line
                // height is sum of all the lines
                messageLinesSize.X = Math.Max(messageLinesSize.X, messageSize.X);
                // Height adds LineSpacing per line rather than the measured height, which matches
                // the step Draw uses between lines. An empty list gives zero size and a 40 by 40
                // backdrop.
                messageLinesSize.Y += font.LineSpacing;
            }

            // add some extra space for the borders
            int hintBackdropWidth = (int)(messageLinesSize.X) + HINT_BACKGROUND_BUFFER * 2;
            int hintBackdropHeight = (int)(messageLinesSize.Y) + HINT_BACKGROUND_BUFFER * 2;

            // the box is centered horizontally in the title safe area,
            // with its vertical center at 70% of the safe area's height
            hintBackdropRectangle = new Rectangle(
                0,
                0,
                hintBackdropWidth,
                hintBackdropHeight);

            int hintBackdropX =
                    titleSafeArea.X +
                    (titleSafeArea.Width - hintBackdropRectangle.Width) / 2;
            int hintBackdropY =
                    titleSafeArea.Y +
                    (int)(titleSafeArea.Height * 0.70f) -
                    hintBackdropRectangle.Height / 2;

            hintBackdropRectangle.X = hintBackdropX;
            hintBackdropRectangle.Y = hintBackdropY;

            currentHintBoxOpacity = HINT_BOX_OPACITY;
            currentHintTextOpacity = HINT_TEXT_OPACITY;
            currentHintTextShadowOpacity = HINT_TEXT_SHADOW_OPACITY;

            // Only the box color starts at its scaled peak here. The first Update replaces all
            // three colors with alpha-scaled versions.
            hintBoxColor = new Color(Color.White, HINT_BOX_OPACITY);
            hintTextColor = Color.White;
            hintTextShadowColor = GameConstants.TEXT_SHADOW_COLOR;

            remainingDisplayTime = HINT_BOX_FADE_TIME;

            messageStatus = FadingMessageStatus.FADE_OUT_MESSAGE;
        }

        public void Update(GameTime gameTime)
        {
            switch (messageStatus)
            {
                case FadingMessageStatus.FADE_OUT_MESSAGE:

                    // ElapsedGameTime is subtracted each frame, so the fade follows game time
                    // rather than the frame count.
                    remainingDisplayTime = remainingDisplayTime - gameTime.ElapsedGameTime;

                    // Example: 1.5 seconds into the 3-second fade the factor is 0.5, giving box
                    // 0.15, text 0.5 and shadow 0.25 alpha.
                    float opacityScalingFactor =
                        (float)(remainingDisplayTime.TotalSeconds / HINT_BOX_FADE_TIME.TotalSeconds);

                    currentHintBoxOpacity = HINT_BOX_OPACITY * opacityScalingFactor;
                    currentHintTextOpacity = HINT_TEXT_OPACITY * opacityScalingFactor;
                    currentHintTextShadowOpacity = HINT_TEXT_SHADOW_OPACITY * opacityScalingFactor;

                    hintBoxColor = new Color(Color.White, currentHintBoxOpacity);
                    hintTextColor = new Color(Color.White, currentHintTextOpacity);
                    hintTextShadowColor = new Color(GameConstants.TEXT_SHADOW_COLOR, currentHintTextShadowOpacity);

                    // The colors are computed before this check. Once the time drops below zero
                    // the state returns to waiting, and Draw stops rendering the window.
                    if (remainingDisplayTime < TimeSpan.Zero)
                    {
                        messageStatus = FadingMessageStatus.WAITING_FOR_MESSAGES;
                    }

                    break;

                case FadingMessageStatus.WAITING_FOR_MESSAGES:
                    break;

                default:
                    // Reached only if messageStatus holds an enum value that neither case above
                    // handles.
                    throw new InvalidOperationException("Invalid value for hintDrawingStatus");
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Nothing has been queued, or the last fade has finished, so no sprite batch is begun.
            if (messageStatus == FadingMessageStatus.WAITING_FOR_MESSAGES)
            {
                return;
            }

            // BackToFront sorting puts the backdrop at depth 1 behind the shadow, and the text at
            // depth 0 in front.
            spriteBatch.Begin(
                SpriteSortMode.BackToFront,
                BlendState.NonPremultiplied);

            // Draw the backdrop behind the text
            spriteBatch.Draw(
                hintBackdropTexture,
                hintBackdropRectangle,
                null,
                hintBoxColor,
                0.0f,
                Vector2.Zero,
                SpriteEffects.None,
                1.0f);
                
            // Place the text inside the hintBackdropRectangle
            Vector2 messageLinesPosition =
                    new Vector2(0.0f,
                    hintBackdropRectangle.Y + HINT_BACKGROUND_BUFFER);

            // Each line starts at the top padding inside the backdrop and moves down by
            // LineSpacing. Its X is recomputed per line from the title safe area with the
            // TopCenter anchor, and only that X component is used.
            foreach (string message in messageLines)
            {
                // Center the text horizontally in the title safe area
                messageLinesPosition.X =
                        Utility.GetPixelAlignedFontPositionFor(titleSafeArea,
                                       font,
                                       message,
                                       TextAnchor.TopCenter).X;

                // The shadow is drawn at depth 0.5, between the backdrop at 1 and the text at 0,
                // so it shows just behind its line.
                Vector2 textShadowPosition =
                        Vector2.Add(messageLinesPosition,
                                    GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                spriteBatch.DrawString(
                    font,
                    message,
                    textShadowPosition,
                    hintTextShadowColor,
                    0.0f,
                    Vector2.Zero,
                    1.0f,
                    SpriteEffects.None,
                    0.5f);

                spriteBatch.DrawString(
                           font,
                           message,
                           messageLinesPosition,
                           hintTextColor,
                           0.0f,
                           Vector2.Zero,
                           1.0f,
                           SpriteEffects.None,
                           0.0f);

                // Uses the same LineSpacing step that sized the backdrop, so the lines fill it
                // exactly.
                messageLinesPosition.Y = messageLinesPosition.Y + font.LineSpacing;
            }

            // End submits the whole batch, sorted by depth.
            spriteBatch.End();
        }
    }
}
