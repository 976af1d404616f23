using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary.Fonts;
using System.Xml.Serialization;

namespace RockBlaster
{
    /// <summary>
    /// Holds static constants for the game.
    ///
    /// Might one day be updated to externally load the constants from a content pipeline.xml file.
    /// if we do need to, wrapping the static variables in a class will allow us to replace the
    /// implementation under the class.
    /// </summary>
    class GameConstants
    {
        #region Asset Locations

        /// <summary>
        /// The font used to display the titles on the various screens.
        /// </summary>
        public static readonly string TITLE_FONT_PATH = @"Fonts\DeluxeFont-36-Regular";

        /// <summary>
        /// The font used to display all of the text on the screen.
        /// </summary>
        public static readonly string TEXT_FONT_PATH = @"Fonts\DeluxeFont-24-Regular";

        /// <summary>
        /// The font used to display all of the text on the screen.
        /// </summary>
        public static readonly string EXCEPTION_FONT_PATH = @"Fonts\DeluxeFont-14-Regular";

        /// <summary>
        /// The font used to render the Xbox controller button symbols.
        /// </summary>
        public static readonly string XBOX_GLYPH_FONT_PATH = @"Fonts\xboxControllerSpriteFont";

        #endregion // Asset Locations

        #region General configuration

        /// <summary>
        /// The default target display resolution width in pixels for the Xbox 360 in both SD and HD.
        /// This is referenced so that GameClient.DeviceManagement.cs can detect if the 
        /// display has been set to a higher definition mode.  If this is the case then it
        /// will notify the other game objects that they can reconfigure themselves.
        /// </summary>
        public static readonly int TARGET_DISPLAY_WIDTH = 1280;

        /// <summary>
        /// The default target display resolution height in pixels for the Xbox 360 in both SD and HD.
        /// This is referenced so that GameClient.DeviceManagement.cs can detect if the 
        /// display has been set to a higher definition mode.  If this is the case then it
        /// will notify the other game objects that they can reconfigure themselves.
        /// </summary>
        public static readonly int TARGET_DISPLAY_HEIGHT = 720;

        /// <summary>
        /// Distance which objects can go past the edge of the playing
        /// area before they wrap around to the opposite side.
        /// </summary>
        public static readonly float PLAYFIELD_BUFFER = 250.0f;

        /// <summary>
        /// Distance to pull the camera back for perspective.
        /// </summary>
        public static readonly float CAMERA_PULL_OUT = 10000.0f;

        /// <summary>
        /// Title of game.
        /// </summary>
        public static readonly string GAME_TITLE = "MeteorSwarm";

        #endregion // General configuration

        #region Game dynamics

        /// <summary>
        /// Angle of ship's pitch (in degrees).
        /// </summary>
        public static readonly float DEFAULT_PITCH_ANGLE = 90f;

        /// <summary>
        /// Maximum amount of rotation.
        /// </summary>
        public static readonly float ROTATION_ANGLE = 405f;

        /// <summary>
        /// Forward thrust provided by the engines.
        /// </summary>
        public static readonly float FORWARD_THRUST = 12f;

        /// <summary>
        /// Effect that reduces velocity on each Update.
        /// The actual velocity decay will adjust to the Update
        /// rate, so this should be set as if running at 60fps.
        /// If we find the controls too sloppy we can reduce this.
        /// Values: 0.0 - 1.0
        /// 1.0 = no affect
        /// </summary>
        public static readonly float PLAYER_VELOCITY_DECAY = 0.91f;

        /// <summary>
        /// The maximum velocity that the player can achieve.
        /// </summary>
        public static readonly float MAX_PLAYER_VELOCITY = 90.0f;

        /// <summary>
        /// A scale factor which is used together with the MODEL_SCALE_FACTOR to determine
        /// the size of the player spaceship.
        /// </summary>
        public static readonly float PLAYER_SCALE_FACTOR = 0.5f;

        /// <summary>
        /// The amount of time in seconds that it will take for the Player to Jump through
        /// Hyperspace.
        /// </summary>
        public static readonly float TIME_FOR_HYPERSPACE_JUMP = 3.0f;

        /// <summary>
        /// Amount of time to wait in seconds until respawning.
        /// </summary>
        public static readonly float PLAYER_RESPAWN_TIME = 3.0f;

        /// <summary>
        /// Amount of time to wait in seconds until the invulnerability goes away.
        /// </summary>
        public static readonly float PLAYER_RESPAWN_INVULN_TIME = 3.0f;

        /// <summary>
        /// The amount of time to wait in seconds after game over before either entering a high score
        /// or returning to the main menu.
        /// </summary>
        public static readonly float GAME_OVER_FADE_OUT_TIME = 5.0f;

        /// <summary>
        /// The amount of lives with which the player will start the game.
        /// </summary>
        public static readonly int STARTING_NUMBER_OF_LIVES = 3;

        /// <summary>
        /// The amount of points between each bonus life.
        /// </summary>
        public static readonly int INTERVAL_FOR_EXTRA_LIFE = 5000;

        #endregion // Game dynamics

        #region Menu dynamics

        /// <summary>
        /// The amount of time that needs to transpire before a single menu change is initiated.
        /// </summary>
        public static readonly TimeSpan TIME_BEFORE_NEXT_MENU_CHANGE = new TimeSpan(0, 0, 0, 0, 140);

        /// <summary>
        /// Pixels count to move text.
        /// </summary>
        public static readonly int TEXT_SHADOW_OFFSET_PIXELS = 3;

        /// <summary>
        /// Offset vector to use when moving text.
        /// </summary>
        public static readonly Vector2 TEXT_SHADOW_OFFSET_VECTOR = new Vector2(TEXT_SHADOW_OFFSET_PIXELS, TEXT_SHADOW_OFFSET_PIXELS);

        /// <summary>
        /// Color for rendering the drop shadow on text.
        /// </summary>
        public static readonly Color TEXT_SHADOW_COLOR = new Color(0x00, 0x00, 0xc0, 128);
        
        #endregion // Menu dynamics

        #region Data file locations

        /// <summary>
        /// File name which usage high scores will be loaded from and saved to.
        /// </summary>
        public static readonly string HIGH_SCORE_LIST_FILE = "highscores.xml";

        /// <summary>
        /// Name of configuration file to load at launch.
        /// </summary>
        public static readonly string CONFIGURATION_FILE = "configuration.xml";
        
        #endregion // Data file locations

        #region Gameplay item constants

        #region Score dynamics

        /// <summary>
        /// Score earned for destroying a large asteroid.
        /// </summary>
        public static readonly int LARGE_ASTEROID_SCORE = 20;

        /// <summary>
        /// Score earned for destroying a medium asteroid.
        /// </summary>
        public static readonly int MEDIUM_ASTEROID_SCORE = 50;

        /// <summary>
        /// Score earned for destroying a small asteroid.
        /// </summary>
        public static readonly int SMALL_ASTEROID_SCORE = 100;

        /// <summary>
        /// Number of high score lists which are in the high score file and which need to be read in.
        /// </summary>
        public static readonly int NUMBER_OF_HIGH_SCORE_TABLES = 4;

        #endregion // Score dynamics

        #endregion // Gameplay item constants

        #region General menu strings

        /// <summary>
        /// Name of the game mode which represents the "Classic" RockBlaster gameplay.
        /// </summary>
        public static readonly string CLASSIC_MODE_NAME = "Classic";

        /// <summary>
        /// Name of the game mode which represents the new gameplay.
        /// </summary>
        public static readonly string TUTORIAL_MODE_NAME = "Tutorial";

        /// <summary>
        /// Name of the game mode which represents the new gameplay.
        /// </summary>
        public static readonly string METEOR_SWARM_MODE_NAME = "MeteorSwarm";

        /// <summary>
        /// Name of the game mode which represents the new gameplay.
        /// </summary>
        public static readonly string SURVIVAL_MODE_NAME = "Survival";

        /// <summary>
        /// Game modes which are enabled in this build of the game.
        /// </summary>
        public static readonly string[] ENABLED_GAME_MODE_NAMES = { METEOR_SWARM_MODE_NAME, CLASSIC_MODE_NAME, SURVIVAL_MODE_NAME };

        #endregion // General menu strings

        #region High score strings

        /// <summary>
        /// Entries in the high score list.
        /// </summary>
        public static readonly int ENTRIES_IN_HIGH_SCORE_LIST = 50;

        /// <summary>
        /// Default name to use for high score players.
        /// </summary>
        public static readonly string DEFAULT_HIGH_SCORE_PLAYER_NAME = "!Meteor Swarm!";

        /// <summary>
        /// The amount of points that are in the base high score list.
        /// </summary>
        public static readonly int BASE_HIGH_SCORE_AMOUNT = 300;

        /// <summary>
        /// Default level to use for high score players who are already up to a certain level.
        /// </summary>
        public static readonly string DEFAULT_HIGH_SCORE_LEVEL = "99";

        /// <summary>
        /// Number of high score modes which are enabled (local and remote).
        /// </summary>
        public static readonly int NUMBER_HIGH_SCORE_MODES = 2;

        /// <summary>
        /// Name of the high score mode for the scores which were recorded locally.
        /// </summary>
        public static readonly string LOCAL_HIGH_SCORE_MODE = "Local";

        /// <summary>
        /// Name of the high score mode for the scores which were sent by or to be sent to remote users.
        /// </summary>
        public static readonly string REMOTE_HIGH_SCORE_MODE = "Remote";

        #endregion // High score strings

        #region Resource Strings

        #region In-game Display Strings

        /// <summary>
        /// Prefix for the level number in the top left corner.
        /// </summary>
        public static readonly string LEVEL_PREFIX = "LEVEL";

        /// <summary>
        /// Prefix for the score in the top left corner.
        /// </summary>
        public static readonly string SCORE_PREFIX = "SCORE";

        /// <summary>
        /// Prefix for the number of lives left in the top left corner.
        /// </summary>
        public static readonly string LIVES_PREFIX = "LIVES";

        /// <summary>
        /// Prefix for the amount of time left in the timed modes.
        /// </summary>
        public static readonly string TIME_PREFIX = "TIME";

        /// <summary>
        /// Prefix for the achieved multiplier.
        /// </summary>
        public static readonly string MULTIPLIER_PREFIX = "MULTIPLIER";

        /// <summary>
        /// Game over message.
        /// </summary>
        public static readonly string GAME_OVER_MSG = "GAME OVER";
        
        /// <summary>
        /// Level over message.
        /// </summary>
        public static readonly string NEXT_WAVE_PREFIX = "NEXT WAVE"; /* ie. next wave */
        
        #endregion // In-game Display Strings

        #region High score display strings

        /// <summary>
        /// Title for high score table.
        /// </summary>
        public static readonly string HIGH_SCORE_TITLE = "HIGH SCORES";

        #endregion // High score display strings

        #endregion // Resource Strings

        #region Weapon Settings

        #region Bullet Settings

        /// <summary>
        /// Bullet scale factor to control the look and
        /// feel of the mini laser ships fide from the
        /// player space ship.
        /// </summary>
        public static readonly float BULLET_SCALE_FACTOR = 0.2f;

        /// <summary>
        /// The lifetime of the bullet in seconds.
        /// </summary>
        public static readonly float BULLET_LIFE_TIME = 2.0f;

        /// <summary>
        /// The bullet velocity in non rapid fire mode.
        /// </summary>
        public static readonly float STANDARD_BULLET_VELOCITY = 105.0f;

        /// <summary>
        /// The bullet velocity in rapid fire.
        /// </summary>
        public static readonly float RAPID_FIRE_BULLET_VELOCITY = 200.0f;
        
        /// <summary>
        /// The maximum amount of bullets that are expected to be fired at any point in time.
        /// </summary>
        public static readonly int MAX_ALLOWED_BULLETS = 6;
        #endregion // Bullet Settings

        #endregion // Weapon Settings

        #region Level settings

        /// <summary>
        /// The amount of time to wait after defeating a wave after the game adds more asteroids.
        /// </summary>
        public static readonly float DELAY_BETWEEN_WAVES = 2.0f;

        #endregion // Level settings

        #region Asteroid settings

        /// <summary>
        /// Size of asteroid pool.
        /// </summary>
        public static readonly int SIZE_OF_ASTEROID_POOL = 250;
        
        /// <summary>
        /// Maximum number of asteroids which can be in the game at once before while waiting for the next wave to start.
        /// </summary>
        public static readonly int MAX_ASTEROIDS_ON_NEW_WAVE = 11; 
        
        /// <summary>
        /// Starting number of asteroids.
        /// </summary>
        public static readonly int STARTING_NUMBER_ASTEROIDS = 4;

        #region Large asteroid settings

        /// <summary>
        /// Maximum speed @ max level.
        /// </summary>
        public static readonly float LARGE_ASTEROID_VELOCITY = 20.0f;

        /// <summary>
        /// Asteroid scale factor.
        /// </summary>
        public static readonly float LARGE_ASTEROID_SCALE = 0.7f;

        /// <summary>
        /// The collision radius for the large asteroids.
        /// </summary>
        public static readonly float LARGE_ASTEROID_COLL_RADIUS = 700.0f;

        /// <summary>
        /// A multiplier to the square of the speed, which determines 
        /// how much rotation a large asteroid can have.
        /// </summary>
        public static readonly float LARGE_ASTEROID_ROTATION_RANGE = 1.0f;

        /// <summary>
        /// The hit points that a large asteroid can take.
        /// </summary>
        public static readonly int LARGE_ASTEROID_HIT_POINTS = 8;
        
        #endregion // Large asteroid settings

        #region Medium asteroid settings
        
        /// <summary>
        /// Maximum speed @ max level.
        /// </summary>
        public static readonly float MEDIUM_ASTEROID_VELOCITY = 32.0f;
        
        /// <summary>
        /// Asteroid scale factor.
        /// </summary>
        public static readonly float MEDIUM_ASTEROID_SCALE = 0.45f;

        /// <summary>
        /// The collision radius for the medium asteroids.
        /// </summary>
        public static readonly float MEDIUM_ASTEROID_COLL_RADIUS = 450.0f;

        /// <summary>
        /// A multiplier to the square of the speed, which determines 
        /// how much rotation a medium asteroid can have.
        /// </summary>
        public static readonly float MEDIUM_ASTEROID_ROTATION_RANGE = 4.0f;

        /// <summary>
        /// The hit points that a medium asteroid can take.
        /// </summary>
        public static readonly int MEDIUM_ASTEROID_HIT_POINTS = 4;
        
        #endregion // Medium asteroid settings

        #region Small asteroid settings

        /// <summary>
        /// Maximum speed @ max level.
        /// </summary>
        public static readonly float SMALL_ASTEROID_VELOCITY = 51.2f;

        /// <summary>
        /// Asteroid scale factor.
        /// </summary>
        public static readonly float SMALL_ASTEROID_SCALE = 0.25f;            

        /// <summary>
        /// The collision radius for the small asteroids.
        /// </summary>
        public static readonly float SMALL_ASTEROID_COLL_RADIUS = 250.0f;

        /// <summary>
        /// A multiplier to the square of the speed, which determines 
        /// how much rotation a small asteroid can have.
        /// </summary>
        public static readonly float SMALL_ASTEROID_ROTATION_RANGE = 7.0f;

        /// <summary>
        /// The hit points that a small asteroid can take.
        /// </summary>
        public static readonly int SMALL_ASTEROID_HIT_POINTS = 1;
        #endregion // Small asteroid settings

        #endregion // Asteroid settings

        #region Local input constants

        /// <summary>
        /// Default key to map to turning left.
        /// </summary>
        public static readonly Keys DEFAULT_TURN_LEFT_KEY = Keys.Left;

        /// <summary>
        /// Default key to map to turning right.
        /// </summary>
        public static readonly Keys DEFAULT_TURN_RIGHT_KEY = Keys.Right;

        /// <summary>
        /// Default key to map to accelerating the player's space ship in the forward direction.
        /// </summary>
        public static readonly Keys DEFAULT_THRUST_KEY = Keys.Up;

        /// <summary>
        /// Default key to map to firing the player's weapon.
        /// </summary>
        public static readonly Keys DEFAULT_FIRE_KEY = Keys.Z;

        /// <summary>
        /// Default key to map to jumping the player's space ship to random hyperspace.
        /// </summary>
        public static readonly Keys DEFAULT_HYPERSPACE_KEY = Keys.X;

        #endregion // Local input constants

        #region GameInputMapper action constants

        /// <summary>
        /// Game action which indicates the left rotation action.
        /// </summary>
        public static readonly string TURN_LEFT_ACTION = "TurnLeft";

        /// <summary>
        /// Game action which indicates the right rotation action.
        /// </summary>
        public static readonly string TURN_RIGHT_ACTION = "TurnRight";

        /// <summary>
        /// Game action which indicates the thrust action.
        /// </summary>
        public static readonly string THRUST_ACTION = "ForwardThrust";

        /// <summary>
        /// Game action which indicates the fire weapon action.
        /// </summary>
        public static readonly string FIRE_WEAPON_ACTION = "FireWeapon";

        /// <summary>
        /// Game action which indicates entering hyperspace.
        /// </summary>
        public static readonly string HYPERSPACE_ACTION = "EnterHyperspace";

        #endregion // GameInputMapper action constants

        #region Audio settings

        /// <summary>
        /// Default to play background music.
        /// </summary>
        public static readonly float DEFAULT_MUSIC_VOLUME = 0.5f;

        /// <summary>
        /// Default to play sound effects.
        /// </summary>
        public static readonly float DEFAULT_SFX_VOLUME = 0.8f;

        #endregion // Audio settings

        #region Display settings

        /// <summary>
        /// Scaling for the screen text.
        /// </summary>
        public static readonly float DEFAULT_MENU_SCREEN_FONT_SCALE = 1.0F;

        /// <summary>
        /// Scaling for the standard menu entry text.
        /// </summary>
        public static readonly float DEFAULT_MENU_ENTRY_FONT_SCALE = 3.0F / 4.0F;

        /// <summary>
        /// Scaling for the standard footer text.
        /// </summary>
        public static readonly float DEFAULT_CONTENT_FOOTER_SCALE = 5.0F / 8.0F;

        /// <summary>
        /// Scaling for the standard content text.
        /// </summary>
        public static readonly float DEFAULT_CONTENT_TEXT_SCALE = 1.0F / 2.0F;

        #endregion // Display settings

        #region Score display settings

        /// <summary>
        /// X (left pad) position for the score row in index order.
        /// </summary>
        public static readonly float SCORE_NUMBER_POSITION = 225.0F;

        /// <summary>
        /// X (left pad) position for the score value row in index order.
        /// </summary>
        public static readonly float SCORE_VALUE_POSITION = SCORE_NUMBER_POSITION + 90.0F;

        /// <summary>
        /// X (left pad) position for the score name row in index order.
        /// </summary>
        public static readonly float SCORE_NAME_POSITION = 500.0F;

        /// <summary>
        /// X (left pad) position for the secondary score value in index order.
        /// </summary>
        public static readonly float SCORE_SEC_POSITION = 1000.0F;

        #endregion // Score display settings
    }
}
