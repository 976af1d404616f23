using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using XELibrary.Fonts;
using XELibrary.ScreenManager;
using System.Reflection;
using ThraeX.Input;

namespace RockBlaster.Screens
{
    /// <summary>
    /// Screen which displays an alert box with text to tell the user if a key action has
    /// occurred.
    /// </summary>
    class AlertBoxScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Padding values for the dialog.
        /// </summary>
        private const int vPad = 32;

        /// <summary>
        /// The input manager type.
        /// </summary>
        private Type activeGameInputMapperType;

        /// <summary>
        /// The accept property info.
        /// </summary>
        private PropertyInfo acceptInputMapperPropertyInfo;

        /// <summary>
        /// The accept action name.
        /// </summary>
        private string acceptActionName;

        #endregion Fields

        #region Graphical Members

        /// <summary>
        /// Background texture of the alert box.
        /// </summary>
        private Texture2D gradientTexture;

        /// <summary>
        /// Cached default viewport.
        /// </summary>
        private Viewport defaultViewport;

        /// <summary>
        /// Rectangle containing the title safe area of the screen.
        /// </summary>
        private Rectangle titleSafeArea;

        /// <summary>
        /// Sprite font for controller glyphs.
        /// </summary>
        private SpriteFont xboxControllerGlyphSpriteFont;

        /// <summary>
        /// Sprite font for the text drawn onto the screen.
        /// </summary>
        private SpriteFont textSpriteFont;

        /// <summary>
        /// Text to display on the screen.
        /// </summary>
        private List<string> messageTexts;

        /// <summary>
        /// Horizontal center positions for the rendering of the strings.
        /// </summary>
        private List<int> messageTextElementHorizontalPositions;

        /// <summary>
        /// Text element which holds the alert content text message.
        /// </summary>
        private List<TextElement> messageTextElements;

        /// <summary>
        /// Text element which holds the usage content text message.
        /// </summary>
        private TextElement usageTextElement;

        /// <summary>
        /// Horizontal center position for the rendering of the usage string.
        /// </summary>
        private int usageTextElementHorizontalPosition;

        /// <summary>
        /// The height of the content text.
        /// </summary>
        private float contentTextHeight;

        #endregion Graphical Members

        #region Events

        /// <summary>
        /// Event raised when the user has accepted this message box.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;

        #endregion Events

        #region Initialization Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        private AlertBoxScreen()
        {
            this.messageTextElements = new List<TextElement>();
            this.messageTextElementHorizontalPositions = new List<int>();
            // Shared setup for both public constructors. The message list is set by those
            // constructors.
            this.UsageText = UIScreenStrings.AlertBoxUsage;

            // As a popup, screens beneath it are still drawn; Draw darkens them.
            this.IsPopup = true;

            this.TransitionOnTime = TimeSpan.FromSeconds(0.2);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.2);

            this.contentTextHeight = 0.0F;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AlertBoxScreen(string message) : this()
        {
            this.messageTexts = new List<string>();
            this.messageTexts.Add(message);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AlertBoxScreen(ref List<string> messages) : this()
        {
            // The caller's list itself is stored, so edits made to it before LoadContent change
            // the lines that get laid out.
            this.messageTexts = messages;
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = this.ScreenManager.Game.Content;

            this.gradientTexture = content.Load<Texture2D>(@"Textures\gradient");
            this.textSpriteFont = content.Load<SpriteFont>(@"Fonts\Miramonte-28-Regular");
            this.xboxControllerGlyphSpriteFont = content.Load<SpriteFont>(GameConstants.XBOX_GLYPH_FONT_PATH);

            IViewportConfigurationService viewportConfigurationService;

            viewportConfigurationService = (IViewportConfigurationService)this.ScreenManager.Game.Services.GetService(typeof(IViewportConfigurationService));
            this.defaultViewport = viewportConfigurationService.DefaultViewport;
            this.titleSafeArea = Utility.GetTitleSafeArea(this.defaultViewport);

            TextElement messageTextElement;
            foreach (string messageText in this.messageTexts)
            {
                messageTextElement = new TextElement(textSpriteFont, this.xboxControllerGlyphSpriteFont, messageText);
                messageTextElement.ButtonScale = 1.0F / 2.0F;
                this.messageTextElements.Add(messageTextElement);
                // Each line is centred in the title-safe area. For example, a 400-pixel line in a
                // 1152-wide area at X 64 starts at 64 + 376 = 440.
                this.messageTextElementHorizontalPositions.Add( this.titleSafeArea.X + (this.titleSafeArea.Width - (int)messageTextElement.StringWidth()) / 2 );
                // The sum of line heights sets the box height and places the usage text below the
                // lines.
                this.contentTextHeight += messageTextElement.StringHeight();
            }

            this.usageTextElement = new TextElement(textSpriteFont, this.xboxControllerGlyphSpriteFont, this.UsageText);
            this.usageTextElement.ButtonScale = 1.0F / 2.0F;
            this.usageTextElementHorizontalPosition = titleSafeArea.X + ( titleSafeArea.Width - (int)usageTextElement.StringWidth() ) / 2;

            IControllerService controllerService;

            controllerService = (IControllerService)this.ScreenManager.Game.Services.GetService(typeof(IControllerService));
            this.ActiveGameInputMapper = controllerService.GetActiveGameInputMapper();
            // The type must be captured before AcceptActionName is set, because its setter looks
            // up the property on this type.
            this.activeGameInputMapperType = this.ActiveGameInputMapper.GetType();
            // The mapper type must have a bool property with this name. Otherwise GetProperty
            // returns null and HandleInput throws.
            this.AcceptActionName = "GameStart";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the text message which will be displayed in the dialog.
        /// </summary>
        protected string MessageText { get; set; }

        /// <summary>
        /// Gets and sets the usage text message which will be displayed in the dialog.
        /// </summary>
        protected string UsageText { get; set; }

        /// <summary>
        /// Gets the active game input mapper.
        /// </summary>
        protected GameInputMapper ActiveGameInputMapper { get; private set; }

        /// <summary>
        /// Gets and sets the accept action name.
        /// </summary>
        protected string AcceptActionName
        {
            get { return this.acceptActionName; }

            set
            {
                this.acceptActionName = value;
                this.acceptInputMapperPropertyInfo = this.activeGameInputMapperType.GetProperty(value);
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput()
        {
            // The accept property is read through reflection each frame, so the action is chosen
            // by name when the screen loads.
            if ((bool)acceptInputMapperPropertyInfo.GetValue(this.ActiveGameInputMapper, null))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                {
                    // Accepted is raised before ExitScreen, so handlers run while this screen is
                    // still in the manager.
                    Accepted(this, EventArgs.Empty);
                }

                ExitScreen();
            }
        }

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            float messageTextDisplayOffset = 0.0F;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Vector2 messageTextPosition;
            Vector2 messageTextShadowPosition;
            Color foreground = new Color(255, 255, 255, TransitionAlpha);
            // The shadow uses half the transition alpha, so it fades in and out together with the
            // text.
            Color shadow = new Color(GameConstants.TEXT_SHADOW_COLOR, TransitionAlpha / 2);

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            int messageX;
            int messageY;
            int messageWidth;
            int messageHeight;

            messageX = this.titleSafeArea.Left;
            messageWidth = this.titleSafeArea.Width;
            // The box height is the padding, then the message lines, then the padding again, then
            // the usage line.
            messageHeight = AlertBoxScreen.vPad + (int)this.contentTextHeight + AlertBoxScreen.vPad + (int)this.usageTextElement.StringHeight();
            // This centres the box vertically in the default viewport, not in the title-safe area.
            messageY = defaultViewport.Height / 2 - messageHeight / 2;

            Rectangle messageBounds;
            Vector2 usageTextElementPosition;
            Vector2 usageTextElementShadowPosition;

            messageBounds = new Rectangle(messageX, messageY, messageWidth, messageHeight);
            usageTextElementPosition = new Vector2(
                this.usageTextElementHorizontalPosition,
                messageY + (AlertBoxScreen.vPad * 2) + (int)this.contentTextHeight);
            usageTextElementShadowPosition = Vector2.Add(usageTextElementPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

            // Fade the popup alpha during transitions.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(this.gradientTexture, messageBounds, foreground);

            for ( int x = 0 ; x < this.messageTextElements.Count ; x++ )
            {
                messageTextPosition = new Vector2(
                    this.messageTextElementHorizontalPositions[x],
                    (int)(messageY + AlertBoxScreen.vPad + messageTextDisplayOffset));
                messageTextShadowPosition = Vector2.Add(messageTextPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                // The shadow is drawn first so the foreground text covers it. The offset places
                // the shadow down and to the right.
                this.messageTextElements[x].Color = shadow;
                this.messageTextElements[x].Position = messageTextShadowPosition;
                this.messageTextElements[x].Draw(spriteBatch);

                this.messageTextElements[x].Color = foreground;
                this.messageTextElements[x].Position = messageTextPosition;            
                this.messageTextElements[x].Draw(spriteBatch);

                // Each line is stacked under the previous one, using the same heights that were
                // summed in LoadContent.
                messageTextDisplayOffset += this.messageTextElements[x].StringHeight();
            }

            this.usageTextElement.Color = shadow;
            this.usageTextElement.Position = usageTextElementShadowPosition;
            this.usageTextElement.Draw(spriteBatch);

            this.usageTextElement.Color = foreground;
            this.usageTextElement.Position = usageTextElementPosition;
            this.usageTextElement.Draw(spriteBatch);

            spriteBatch.End();
        }

        #endregion
    }
}
