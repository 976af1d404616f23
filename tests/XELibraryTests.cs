/*
 * Exercises XELibrary's screen stack, viewport and resolution services, camera, fade effect, asset
 * store, random numbers, object pool, thrust maths, playfield wrapping and text layout with xUnit.
 * Tests that need a graphics device share one lazily built TestGame. Its 64x32 texture also backs
 * the fonts that MakeFont assembles glyph by glyph, so every font size in the layout tests is an
 * exact multiple of 10. Frame is a fixed 100 ms step, so the number of Update calls decides how
 * far a screen transition has run. The fade, bounds, random, pool and thrust tests never read
 * TestGame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
using XELibrary.Fonts;
using XELibrary.ScreenManager;
using Xunit;

namespace MeteorSwarm.Tests
{
    public class XELibraryTests
    {
        /// <summary>
        /// Zero total time with 100 ms elapsed, so the screen-stack test expects a 200 ms
        /// transition-off to end on the second Update call.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));

        /// <summary>
        /// One window, device and 64x32 texture for the whole class, all made on one thread.
        /// </summary>
        private sealed class TestGame : Game
        {
            /// <summary>
            /// Lazy builds the game on first access only, so every test reading Instance reuses one
            /// device instead of opening a window per test.
            /// </summary>
            private static readonly Lazy<TestGame> instance = new Lazy<TestGame>(() => new TestGame());
            public static TestGame Instance { get { return instance.Value; } }

            public readonly GraphicsDeviceManager Graphics;
            public readonly Texture2D Texture;

            private TestGame()
            {
                this.Graphics = new GraphicsDeviceManager(this);
                ((IGraphicsDeviceManager)this.Graphics).CreateDevice();
                this.Texture = new Texture2D(this.GraphicsDevice, 64, 32);
            }
        }

        /// <summary>
        /// Appends its name to a shared log on each Update, tagged when covered, so a test can read
        /// back the order in which the manager visits screens and what it told each one.
        /// </summary>
        private sealed class RecordingScreen : GameScreen
        {
            private readonly List<string> log;
            private readonly string name;

            public RecordingScreen(List<string> log, string name, bool isPopup)
            {
                this.log = log;
                this.name = name;
                this.IsPopup = isPopup;
                // Two 100 ms Frames, so an exiting screen survives one manager update and is gone
                // after the next.
                this.TransitionOffTime = TimeSpan.FromMilliseconds(200);
            }

            public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
                this.log.Add(this.name + (coveredByOtherScreen ? " covered" : ""));
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
        }

        /// <summary>
        /// Each character is 10 wide; the font's line spacing is its height.
        /// </summary>
        private static SpriteFont MakeFont(string characters, int lineSpacing)
        {
            // Every glyph gets the same 10 by lineSpacing rectangle at the texture origin, for
            // both bounds and cropping, because the layout tests need only sizes, not pixels.
            List<Rectangle> bounds = new List<Rectangle>();
            List<Vector3> kerning = new List<Vector3>();
            foreach (char c in characters)
            {
                bounds.Add(new Rectangle(0, 0, 10, lineSpacing));
                // Kerning is left bearing 0, width 10, right bearing 0, so each character advances
                // exactly 10; for example "WW" measures 20 wide.
                kerning.Add(new Vector3(0, 10, 0));
            }
            // Spacing 0 adds nothing between characters, and no default character is given, so the
            // measured strings keep to the listed characters.
            return new SpriteFont(TestGame.Instance.Texture, bounds, bounds, new List<char>(characters), lineSpacing, 0, kerning, null);
        }

        [Fact]
        public void ScreenStackUpdatesTopFirstAndRemovesAnExitingScreenAfterItsTransition()
        {
            List<string> log = new List<string>();
            ScreenManager manager = new ScreenManager(TestGame.Instance, "title", "text", "exception", "glyphs");
            RecordingScreen bottom = new RecordingScreen(log, "bottom", false);
            RecordingScreen popup = new RecordingScreen(log, "popup", true);
            manager.AddScreen(bottom);
            manager.AddScreen(popup);

            // Updates run top first, and a popup does not cover what lies under it, so bottom is
            // neither tagged nor taken out of Active.
            manager.Update(Frame);
            Assert.Equal(new[] { "popup", "bottom" }, log);
            Assert.Equal(ScreenState.Active, bottom.ScreenState);

            RecordingScreen top = new RecordingScreen(log, "top", false);
            manager.AddScreen(top);
            log.Clear();
            // A full screen on top marks every screen below it as covered, the popup included, and
            // pushes bottom into TransitionOff.
            manager.Update(Frame);
            Assert.Equal(new[] { "top", "popup covered", "bottom covered" }, log);
            Assert.Equal(ScreenState.TransitionOff, bottom.ScreenState);

            top.ExitScreen();
            // One 100 ms frame is half of top's 200 ms transition, so top is still in the stack.
            manager.Update(Frame);
            Assert.Equal(ScreenState.TransitionOff, top.ScreenState);
            Assert.Equal(3, manager.GetScreens().Length);
            manager.Update(Frame);
            // Once the exit finishes, GetScreens lists bottom first, the reverse of update order.
            Assert.Equal(new GameScreen[] { bottom, popup }, manager.GetScreens());
        }

        [Fact]
        public void ViewportsSplitTheScreenForOneTwoAndFourPlayers()
        {
            ViewportConfigurationService service = new ViewportConfigurationService(TestGame.Instance.Graphics);
            service.DefaultViewport = new Viewport(0, 0, 1280, 720);
            // The title-safe area trims 5% from each edge: 64 = 1280 × 0.05 and 36 = 720 × 0.05,
            // leaving 1152x648.
            Assert.Equal(new Rectangle(64, 36, 1152, 648), service.DefaultViewport.GetTitleSafeArea());

            service.CreateViewports(1, ViewportType.NORMAL);
            // NORMAL with one player keeps a 4:3 area, 960 = 720 × 4/3, centred between 160-pixel
            // bars; separator 1 is the right bar at 1280 − 160.
            Assert.Equal(new Rectangle(160, 0, 960, 720), service.GetViewportFor(PlayerIndex.One).Bounds);
            Assert.Equal(new Rectangle(1120, 0, 160, 720), service.GetViewportSeparators()[1].Bounds);

            // AUTO with one player fills the whole screen, so there are no bars to report.
            service.CreateViewports(1, ViewportType.AUTO);
            Assert.Equal(new Rectangle(0, 0, 1280, 720), service.GetViewportFor(PlayerIndex.One).Bounds);
            Assert.Empty(service.GetViewportSeparators());

            service.CreateViewports(2, ViewportType.AUTO, ViewportSplitType.HORIZONTAL);
            // A horizontal split puts a 1-pixel separator on row 360, and player two starts just
            // below it with 720 − 361 = 359 rows.
            Assert.Equal(new Rectangle(0, 361, 1280, 359), service.GetViewportFor(PlayerIndex.Two).Bounds);
            Assert.Equal(new Rectangle(0, 360, 1280, 1), Assert.Single(service.GetViewportSeparators()).Bounds);
            service.CreateViewports(2, ViewportType.AUTO, ViewportSplitType.VERTICAL);
            // A vertical split does the same on columns: separator at 640, player two from 641
            // with 639 columns.
            Assert.Equal(new Rectangle(641, 0, 639, 720), service.GetViewportFor(PlayerIndex.Two).Bounds);
            Assert.Equal(new Rectangle(640, 0, 1, 720), Assert.Single(service.GetViewportSeparators()).Bounds);

            // Four players, with the default type and split, get quadrants; player four covers
            // 641..1279 by 361..719, and this layout reports no separators.
            service.CreateViewports(4);
            Assert.Equal(new Rectangle(641, 361, 639, 359), service.GetViewportFor(PlayerIndex.Four).Bounds);
            Assert.Empty(service.GetViewportSeparators());
        }

        [Fact]
        public void ResolutionSearchesFindTheLargestFittingModeAndItsPosition()
        {
            ResolutionConfigurationService service = new ResolutionConfigurationService(TestGame.Instance.Graphics,
                GraphicsAdapter.DefaultAdapter, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode);
            // The test takes the list as sorted from smallest to largest, so its last entry is the
            // largest mode.
            List<DisplayMode> modes = service.AvailableDisplayModes;
            DisplayMode largest = modes[modes.Count - 1];

            // An unbounded request returns the largest mode, while a 0x0 request fits nothing and
            // yields null.
            Assert.Equal(largest, service.FindBestDisplayModeForResolution(int.MaxValue, int.MaxValue));
            Assert.Null(service.FindBestDisplayModeForResolution(0, 0));
            // Asking for any listed size must give a mode no wider and no taller than that size.
            foreach (DisplayMode mode in modes)
            {
                DisplayMode best = service.FindBestDisplayModeForResolution(mode.Width, mode.Height);
                Assert.True(best.Width <= mode.Width && best.Height <= mode.Height);
            }
            // A mode's position and the lookup by position round-trip to the same mode.
            Assert.Equal(largest, service.FindDisplayModeByPosition(service.FindPositionOfDisplayMode(largest)));
        }

        [Fact]
        public void CameraProjectsFromItsViewportAndLooksAheadOfItsPositionAfterUpdate()
        {
            Camera camera = new Camera(TestGame.Instance);
            camera.Viewport = new Viewport(0, 0, 1280, 720);
            camera.Position = new Vector3(5, 0, 100);

            camera.Update(Frame);

            // 45° field of view, aspect ratio from the 1280x720 viewport, near plane 1 and far
            // plane 15000.
            Assert.Equal(Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1280 / 720f, 1, 15000), camera.Projection);
            // The camera looks one unit down −Z from its position, here from z 100 to 99, with +Y
            // up.
            Assert.Equal(Matrix.CreateLookAt(new Vector3(5, 0, 100), new Vector3(5, 0, 99), Vector3.Up), camera.View);
            // The frustum culls from where the camera now is, not where it started.
            Assert.Equal(ContainmentType.Contains, camera.BoundingFrustrum.Contains(new Vector3(5, 0, 50)));
        }

        [Fact]
        public void FadeOutInEffectFollowsItsCurveAndStopRestoresFullAlpha()
        {
            // Alpha starts at 0.5 so the test can show that StartEffect resets it.
            GameObject ship = new GameObject(null, null, 1) { Alpha = 0.5f };
            FadeOutInGameObjectEffect effect = new FadeOutInGameObjectEffect(ship);

            effect.StartEffect(new GameTime());
            Assert.True(effect.IsActive);
            Assert.Equal(1f, ship.Alpha);
            // After 1.5 s of elapsed time the curve sits at its fully faded point, alpha 0.
            effect.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.5)));
            Assert.Equal(0f, ship.Alpha);

            // Stopping mid-effect deactivates it and puts alpha back to 1 rather than leaving the
            // faded value.
            effect.StopEffect();
            Assert.False(effect.IsActive);
            Assert.Equal(1f, ship.Alpha);
        }

        [Fact]
        public void AssetHandlerReturnsWhatWasAddedUnderItsKey()
        {
            AssetHandler handler = new AssetHandler(TestGame.Instance);
            handler.Initialize();

            handler.AddTextureAsset("blank", TestGame.Instance.Texture);
            Assert.Same(TestGame.Instance.Texture, handler.GetTextureAsset("blank"));
            // A second add under an existing key throws ArgumentException, even with a null
            // texture, so a stored texture cannot be replaced this way.
            Assert.Throws<ArgumentException>(() => handler.AddTextureAsset("blank", null));
            // Models are looked up apart from textures, so a key used only for a texture is
            // missing as a model.
            Assert.Throws<KeyNotFoundException>(() => handler.GetModelAsset("blank"));
        }

        [Fact]
        public void RandomNumbersStayInsideLimitPlusOffset()
        {
            RandomNumberService service = new RandomNumberService();

            for (int i = 0; i < 1000; i++)
            {
                // The int overload returns offset to offset + limit − 1, so (6, 1) gives 1..6;
                // without an offset, (3) gives 0..2.
                Assert.InRange(service.GetNextRandomNumber(6, 1), 1, 6);
                Assert.InRange(service.GetNextRandomNumber(3), 0, 2);
                // The float overload returns at least the offset and less than offset + limit,
                // here 1.0 up to but not including 3.5.
                float number = service.GetNextRandomNumber(2.5f, 1.0f);
                Assert.True(number >= 1.0f && number < 3.5f);
            }
        }

        [Fact]
        public void PoolHandsOutWhatWasPutInUntilEmpty()
        {
            ObjectPool<string> pool = new ObjectPool<string>(2);
            pool.PutObjectInPool("a");
            pool.PutObjectInPool("b");
            Assert.Equal(2, pool.ObjectsRemaining);

            // The test doesn't check take order; the SortedSet compares contents only and lists
            // them as a, b.
            Assert.Equal(new[] { "a", "b" }, new SortedSet<string> { pool.TakeObjectFromPool(), pool.TakeObjectFromPool() });
            Assert.Equal(0, pool.ObjectsRemaining);
            // Taking from an empty pool throws instead of returning null or a new object.
            Assert.Throws<InvalidOperationException>(() => pool.TakeObjectFromPool());
        }

        [Fact]
        public void ThrustVectorPointsAlongXAtZeroAndAlongYAtNinetyDegrees()
        {
            // Angles are in degrees, and 0° puts all thrust on X.
            Vector3 zero = MathUtilities.CalculateThrustVector(0, 10);
            Vector3 ninety = MathUtilities.CalculateThrustVector(90, 10);

            Assert.Equal(new Vector3(10, 0, 0), zero);
            // Compared to 4 decimal places because cos 90° in floating point is only close to 0.
            Assert.Equal(0, ninety.X, 4);
            Assert.Equal(10, ninety.Y, 4);
        }

        [Theory]
        [InlineData(111, 0, -109, 0, false)]
        [InlineData(-111, 0, 109, 0, false)]
        [InlineData(0, 61, 0, -59, false)]
        [InlineData(0, -61, 0, 59, false)]
        [InlineData(105, 55, 105, 55, false)]
        [InlineData(100, -50, 100, -50, true)]
        public void BoundsWrapPastTheBufferAndTestTheVisiblePlayfield(int x, int y, int wrappedX, int wrappedY, bool within)
        {
            // Playfield −100..100 by −50..50 with a 10-unit buffer, so wrapping spans 220 across
            // and 120 down: x 111 lies past 110 and becomes 111 − 220 = −109, and y 61 becomes 61
            // − 120 = −59.
            BoundsService service = new BoundsService(new BoundsRectangle { left = -100, top = 50, right = 100, bottom = -50 }, 10);
            GameObject asteroid = new GameObject(null, null, 1) { Location = new Vector3(x, y, 0) };

            // The within test ignores the buffer: (105, 55) is not within yet is left in place,
            // while (100, −50), lying on the edges, counts as within.
            Assert.Equal(within, service.IsLocationWithinBounds(asteroid.Location));
            service.CheckGameObjectIsWithinBoundsAndWrapIfNecessary(asteroid);
            Assert.Equal(new Vector3(wrappedX, wrappedY, 0), asteroid.Location);
        }

        [Theory]
        [InlineData(TextAnchor.TopLeft, 100, 200, 100, 200)]
        [InlineData(TextAnchor.TopCenter, 280, 200, 284, 200)]
        [InlineData(TextAnchor.TopRight, 460, 200, 468, 200)]
        [InlineData(TextAnchor.Right, 460, 330, 468, 342)]
        [InlineData(TextAnchor.BottomRight, 460, 460, 468, 484)]
        [InlineData(TextAnchor.BottomCenter, 280, 460, 284, 484)]
        [InlineData(TextAnchor.BottomLeft, 100, 460, 100, 484)]
        [InlineData(TextAnchor.Left, 100, 330, 100, 342)]
        [InlineData(TextAnchor.Center, 280, 330, 284, 342)]
        public void TextAndTextureMeetTheAreaAtTheAnchor(TextAnchor anchor, int textX, int textY, int textureX, int textureY)
        {
            // Traced for 40x40 text in this area: centre x = 100 + (400 − 40) / 2 = 280, right x =
            // 500 − 40 = 460, middle y = 200 + (300 − 40) / 2 = 330, bottom y = 460.
            Rectangle area = new Rectangle(100, 200, 400, 300);
            SpriteFont font = MakeFont("W", 20);

            // "WW" is 20x20, doubled to 40x40; the 64x32 texture is halved to 32x16.
            Assert.Equal(new Vector2(textX, textY), area.GetFontPositionFor(font, "WW", anchor, 2));
            // For every anchor, the pixel-aligned position is exactly 40 below the plain one,
            // which is the scaled text height.
            Assert.Equal(new Vector2(textX, textY + 40), area.GetPixelAlignedFontPositionFor(font, "WW", anchor, 2, 1));
            // The texture follows the same rules with its 32x16 size: centre x = 100 + (400 − 32)
            // / 2 = 284, and bottom y = 500 − 16 = 484.
            Assert.Equal(new Vector2(textureX, textureY), Utility.GetTexturePositionFor(area, TestGame.Instance.Texture, anchor, 0.5f));
        }

        [Fact]
        public void TextElementMeasuresButtonMarkersWithTheGlyphFontAtButtonScale()
        {
            // Text in braces is a button marker measured with the glyph font: "AB" is 20x60 there,
            // scaled by 0.5 to 10x30.
            TextElement element = new TextElement(MakeFont("W", 20), MakeFont("AB", 60), "W{AB}W");
            element.ButtonScale = 0.5f;

            // Two W at 10 each plus the 10-wide marker; the height is the taller scaled marker,
            // 30, not the text font's 20.
            Assert.Equal(10 + 10 + 10, element.StringWidth());
            Assert.Equal(30, element.StringHeight());
        }

        [Fact]
        public void TextElementStacksItsLinesAndIsAsWideAsTheWidestLine()
        {
            // The string has no braces, so the glyph font plays no part in the size.
            TextElement element = new TextElement(MakeFont("W", 20), MakeFont("AB", 10), "W\nWWW");

            // Width comes from the widest line, "WWW" at 30, and height adds one 20-unit line for
            // each line.
            Assert.Equal(30, element.StringWidth());
            Assert.Equal(2 * 20, element.StringHeight());
        }
    }
}
