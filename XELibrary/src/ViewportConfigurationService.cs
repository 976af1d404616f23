using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// Splits the default viewport into one to four player viewports, plus separator viewports that
    /// mark the gaps or bars between them.
    /// </summary>
    public class ViewportConfigurationService : IViewportConfigurationService
    {
        #region Fields
        private Dictionary<ViewportType, float> aspectRatios;        // Holds the aspect ratios that have been registered
        private GraphicsDeviceManager graphics;
        private ViewportType viewportType;
        private ViewportSplitType viewportSplitType;
        /// <summary>
        /// Captured once at construction. After a resolution change, set DefaultViewport and call
        /// InitialiseViewportConfiguration again.
        /// </summary>
        private Viewport defaultViewport;                               // The default viewport

        private int numberOfPlayerViewports;                            // Number of viewports to be set up
        
        private Dictionary<PlayerIndex, Viewport> viewports;            // Holds the viewports
        private List<Viewport> separatorViewports;                      // Holds the separator viewports
        
        // Global constants
        private static readonly float NORMAL_ASPECT = 4.0f/3.0f;
        private static readonly float WIDESCREEN_ASPECT = 16.0f/9.0f;    
        private static readonly float TALLSCREEN_ASPECT = 5.0f/4.0f;

        /// <summary>
        /// Split layouts leave a gap of twice this width between player viewports.
        /// </summary>
        private static readonly int VIEWPORT_SEPARATOR_WIDTH = 1;
        #endregion
        #region Initialisation

        public ViewportConfigurationService(GraphicsDeviceManager graphics)
        {
            this.graphics = graphics;
            this.defaultViewport = graphics.GraphicsDevice.Viewport;
            viewports = new Dictionary<PlayerIndex, Viewport>();
            separatorViewports = new List<Viewport>();
            // Only NORMAL and WIDESCREEN have entries. AUTO has none, and TALLSCREEN_ASPECT is
            // only used to detect a 5:4 screen.
            aspectRatios = new Dictionary<ViewportType, float>();
            aspectRatios.Add(ViewportType.NORMAL, NORMAL_ASPECT);
            aspectRatios.Add(ViewportType.WIDESCREEN, WIDESCREEN_ASPECT);           
        }

        /// <summary>
        /// Splits up the screen into viewports based on the number of viewports parameter
        /// </summary>
        /// <param name="numberOfViewports">The number of viewports to configure</param>
        public void CreateViewports(int numberOfViewports)
        {
            // Uses AUTO, so a single viewport fills the whole screen; the split type is
            // HORIZONTAL.
            CreateViewports(numberOfViewports, ViewportType.AUTO, ViewportSplitType.HORIZONTAL);
        }

        /// <summary>
        /// Splits up the screen into viewports based on the number of viewports parameter
        /// while connfiguring one or more viewports to be a specific viewport type aspect
        /// ratio.
        /// </summary>
        /// <param name="numberOfViewports">The number of viewports to configure</param>
        public void CreateViewports(int numberOfViewports, ViewportType viewportType)
        {
            CreateViewports(numberOfViewports, viewportType, ViewportSplitType.HORIZONTAL);
        }

        /// <summary>
        /// Splits up the screen into viewports based on the number of viewports parameter
        /// while connfiguring one or more viewports to be a specific viewport type aspect
        /// ratio.
        /// </summary>
        /// <param name="numberOfViewports">The number of viewports to configure</param>
        /// <param name="viewportSplitType">
        /// The way the viewports are split in the case of two player viewports.
        /// </param>
        public void CreateViewports(int numberOfViewports, ViewportType viewportType, 
            ViewportSplitType viewportSplitType)
        {
            this.viewportType = viewportType;
            this.viewportSplitType = viewportSplitType;
            this.numberOfPlayerViewports = numberOfViewports;
            // Any previous layout is discarded and rebuilt.
            InitialiseViewportConfiguration();
        }
        #endregion
        #region Accessors
        public Viewport DefaultViewport
        {
            get { return defaultViewport; }
            set { defaultViewport = value; }
        }
       
        /// <summary>
        /// Gets the viewport for a given player based on player index
        ///
        /// The viewport instance holds the spatial resolution of the render target surface 
        /// (the position of the upper left corner, and the width and height) as well as the 
        /// depth buffer values of the viewport.
        /// </summary>
        public Viewport GetViewportFor(PlayerIndex playerIndex)
        {
            // Throws KeyNotFoundException for a player without a viewport, for example
            // PlayerIndex.Four when three viewports were created.
            return viewports[playerIndex];
        }

        /// <summary>
        /// Returns the viewports that are used as separators within the viewport configuration
        /// scheme
        /// </summary>
        public List<Viewport> GetViewportSeparators()
        {
            // Returns the live list, which is cleared and refilled on every rebuild.
            return separatorViewports;
        }

        

        #endregion

        #region Viewport initialisation

       

        /// <summary>
        /// When new viewport configuration methods are added, they will need to be
        /// added to this method
        /// </summary>
        public void InitialiseViewportConfiguration()
        {
            // The following configuration initialisation is based on 1280x720
            int screenWidth = defaultViewport.Width;
            int screenHeight = defaultViewport.Height;
            // For example, 1280x720 gives 1280/720 ≈ 1.778.
            float aspectRatio = defaultViewport.AspectRatio;
            // Cleared first because Dictionary.Add would throw on the player keys from the
            // previous layout.
            viewports.Clear();
            separatorViewports.Clear();

            // If we are using a single viewport, then we want to do the
            // calculation for the specified viewport type
            if (numberOfPlayerViewports == 1)
            {
                float aspect;
                int viewportWidth;
                int viewportHeight;

                // WIDESCREEN, and NORMAL on a 5:4 screen, fit the width and letterbox. At
                // 1280x1024 with NORMAL: height 1280/(4/3) = 960, offset (1024 − 960)/2 = 32.
                if((viewportType == ViewportType.WIDESCREEN || 
                    (viewportType == ViewportType.NORMAL && 
                    aspectRatio == TALLSCREEN_ASPECT)))
                {
                    aspect = aspectRatios[viewportType];
                    viewportWidth = screenWidth;
                    viewportHeight = (int)Math.Round(viewportWidth/aspect);                    
                }
                else if (viewportType == ViewportType.AUTO)
                {
                    aspect = aspectRatio;
                    viewportWidth = screenWidth;
                    viewportHeight = screenHeight;
                }
                else
                {
                    // NORMAL on any other screen fits the height and pillarboxes. At 1280x720:
                    // width 720 × 4/3 = 960, offset (1280 − 960)/2 = 160.
                    aspect = aspectRatios[viewportType];
                    viewportHeight = screenHeight;
                    viewportWidth = (int)Math.Round(viewportHeight * aspect);
                }

                Viewport viewport;
                CreateSingleViewportCenteredOnScreen(out viewport, viewportWidth, viewportHeight);                
                viewports.Add(PlayerIndex.One, viewport);
                CreateSeparatorViewportsAroundSingleViewport(viewportWidth, viewportHeight);                
            }
            else if (numberOfPlayerViewports == 2)
            {
                CreateSplitScreenViewportForTwoPlayers(screenWidth, screenHeight, viewportSplitType);
            }
            else
            {
                Viewport viewport;
                // Quad layout: at 1280x720 each viewport is 639x359, and the second column and row
                // start at 641 and 361. Any count other than 1, 2 or 4, including 0 and values
                // above 4, yields three viewports. This branch adds no separator viewports.
                int viewportWidth = screenWidth / 2 - VIEWPORT_SEPARATOR_WIDTH;
                int viewportHeight = screenHeight / 2 - VIEWPORT_SEPARATOR_WIDTH;
                int topLeftViewportX = 0;
                int topLeftViewportY = 0;
                
                // Create top left viewport
                ConfigureViewport(out viewport, topLeftViewportX, topLeftViewportY, 
                    viewportWidth, viewportHeight);

                viewports.Add(PlayerIndex.One, viewport);
                topLeftViewportX = viewportWidth + 2 * VIEWPORT_SEPARATOR_WIDTH;

                // Create top right viewport
                ConfigureViewport(out viewport, topLeftViewportX, topLeftViewportY, 
                    viewportWidth, viewportHeight);
                
                viewports.Add(PlayerIndex.Two, viewport);
                topLeftViewportX = 0;
                topLeftViewportY = viewportHeight + 2 * VIEWPORT_SEPARATOR_WIDTH;
                
                // Create bottom left viewport
                ConfigureViewport(out viewport, topLeftViewportX, topLeftViewportY, 
                    viewportWidth, viewportHeight);
                
                viewports.Add(PlayerIndex.Three, viewport);
                
                if (numberOfPlayerViewports == 4)
                {
                    topLeftViewportX = viewportWidth + 2 * VIEWPORT_SEPARATOR_WIDTH;
                    topLeftViewportY = viewportHeight + 2 * VIEWPORT_SEPARATOR_WIDTH;

                    // Create bottom right viewport
                    ConfigureViewport(out viewport, topLeftViewportX, topLeftViewportY, 
                        viewportWidth, viewportHeight);                    
                    viewports.Add(PlayerIndex.Four, viewport);
                }
            }
        }

        private void CreateSplitScreenViewportForTwoPlayers(int screenWidth, int screenHeight, 
            ViewportSplitType viewportSplitType)
        {
            int viewportWidth;
            int viewportHeight;
            int player1ViewportX = 0;
            int player1ViewportY = 0;
            int player2ViewportX = 0;
            int player2ViewportY = 0;
            
            int separatorViewportX = 0;
            int separatorViewportY = 0;
            int separatorViewportWidth = VIEWPORT_SEPARATOR_WIDTH;
            int separatorViewportHeight = VIEWPORT_SEPARATOR_WIDTH;

                // user wants horizontal split screens
                if (viewportSplitType == ViewportSplitType.HORIZONTAL)
                {
                    viewportWidth = screenWidth;
                    // At 720 high: each viewport is 359 rows, player two starts at y = 361, and
                    // the separator is the one row at y = 360.
                    viewportHeight = screenHeight / 2 - VIEWPORT_SEPARATOR_WIDTH;

                    // Second viewport begins at bottom of first viewport and a bit more for the separator
                    player2ViewportX = 0;
                    player2ViewportY = viewportHeight + 2 * VIEWPORT_SEPARATOR_WIDTH;

                    separatorViewportX = 0;
                    separatorViewportY = viewportHeight + VIEWPORT_SEPARATOR_WIDTH;
                    separatorViewportWidth = screenWidth;
                }
                else
                {
                    // At 1280 wide: each viewport is 639 columns, player two starts at x = 641,
                    // and the separator is the one column at x = 640.
                    viewportWidth = screenWidth / 2 - VIEWPORT_SEPARATOR_WIDTH;
                    viewportHeight = screenHeight;

                    // Second viewport begins at side of first viewport and a bit more for the separator
                    player2ViewportX = viewportWidth + 2 * VIEWPORT_SEPARATOR_WIDTH;
                    player2ViewportY = 0;

                    separatorViewportX = viewportWidth + VIEWPORT_SEPARATOR_WIDTH;
                    separatorViewportY = 0;
                    separatorViewportHeight = screenHeight;
                }

            Viewport viewport;
            ConfigureViewport(out viewport, player1ViewportX, player1ViewportY, viewportWidth, viewportHeight);
            viewports.Add(PlayerIndex.One, viewport);

            ConfigureViewport(out viewport, player2ViewportX, player2ViewportY, viewportWidth, viewportHeight);
            viewports.Add(PlayerIndex.Two, viewport);

            // Need separator viewport for the 2 player split screen display
            ConfigureViewport(out viewport, separatorViewportX, separatorViewportY, separatorViewportWidth, separatorViewportHeight);
            separatorViewports.Add(viewport);
        }

        private void CreateSingleViewportCenteredOnScreen(out Viewport viewport, 
            int viewportWidth, int viewportHeight)
        {
            viewport = new Viewport();
            // Integer division: an odd leftover pushes the extra pixel to the right or bottom
            // side.
            int playerViewportX = (defaultViewport.Width - viewportWidth) / 2;
            int playerViewportY = (defaultViewport.Height - viewportHeight) / 2;            

            ConfigureViewport(out viewport, playerViewportX, playerViewportY, viewportWidth, viewportHeight);
        }

        private void CreateSeparatorViewportsAroundSingleViewport(int viewportWidth, int viewportHeight)
        {
            // A viewport that fills the screen leaves nothing to separate.
            if (viewportWidth == defaultViewport.Width && viewportHeight == defaultViewport.Height)
                return;

            // A side fully covered by the viewport gets a full-length bar. A 960x720 viewport on
            // 1280x720 gives bars 160 wide at x = 0 and x = 1120.
            int separatorViewportWidthOne = viewportWidth == defaultViewport.Width ? 
                defaultViewport.Width : (defaultViewport.Width - viewportWidth) / 2;
            
            int separatorViewportHeightOne = viewportHeight == defaultViewport.Height ? 
                defaultViewport.Height : (defaultViewport.Height - viewportHeight) / 2;
            
            int separatorViewportXOne = 0;
            int separatorViewportYOne = 0;                                         

            // The second bar starts at the screen size minus the first bar's size. With 1280x960
            // on 1280x1024 the bars are 32 high, at y = 0 and y = 992.
            int separatorViewportXTwo = defaultViewport.Width - separatorViewportWidthOne;
            int separatorViewportYTwo = defaultViewport.Height - separatorViewportHeightOne;

            Viewport viewport;
            ConfigureViewport(out viewport, separatorViewportXOne, separatorViewportYOne, 
                separatorViewportWidthOne, separatorViewportHeightOne);
            separatorViewports.Add(viewport);

            ConfigureViewport(out viewport, separatorViewportXTwo, separatorViewportYTwo, 
                separatorViewportWidthOne, separatorViewportHeightOne);
            separatorViewports.Add(viewport);
        }

        private void ConfigureViewport(out Viewport viewport,
            int x, int y, int width, int height)
        {
            viewport = new Viewport();
            viewport.X = x;
            viewport.Y = y;
            viewport.Width = width;
            viewport.Height = height;
            // Every created viewport keeps the default viewport's depth range.
            viewport.MaxDepth = defaultViewport.MaxDepth;
            viewport.MinDepth = defaultViewport.MinDepth;            
        }

        #endregion        
    }
}
