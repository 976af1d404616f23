/*
 * Runs a staged tutorial: timed popups of control tips first, then play handed in turn to a meteor
 * swarm, a survival and a classic rules object, each of which sees every event and status query
 * while the tutorial watches for one-time hints. The tutorialStage field and the currentGameRules
 * reference are the shared state: currentGameRules stays null during the Controls stage, and the
 * tutorial then answers for itself. Update leaves Controls once every control string is shown, and
 * StartNewWave moves on once all of a stage's hint flags are set. Reading PopupMessage clears
 * HasPopupMessage, so each popup is consumed by one read. IsGameOver turns true only when every
 * hint set is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace RockBlaster.GameRules
{
    /// <summary>
    /// GameRules for the tutorial, which walks the player through the controls and each game mode.
    /// </summary>
    public class TutorialGameRules : AbstractGameRules
    {
        #region Constants

        /// <summary>
        /// One life, passed both to the base rules and to each of the three sub-mode rules built in
        /// the constructor.
        /// </summary>
        private static readonly int NUMBER_OF_LIVES = 1;
        /// <summary>
        /// Five seconds between control popups; the first popup also waits this long, because the
        /// countdown starts at this value.
        /// </summary>
        private static readonly TimeSpan TIME_BETWEEN_POPUPS = new TimeSpan(0, 0, 5);

        #endregion Constants

        #region Fields

        /// <summary>
        /// Starts at Controls and changes only through SwitchToNextTutorialMode; it selects the
        /// branch used in Update, StartNewWave and the event handlers.
        /// </summary>
        private TutorialStage tutorialStage;
        /// <summary>
        /// Countdown reduced by the elapsed time on each Update in the Controls stage and reset to
        /// TIME_BETWEEN_POPUPS whenever a popup is issued.
        /// </summary>
        private TimeSpan timeBetweenPopups;
        private List<string> controlTutorialStrings;
        /// <summary>
        /// Index of the next control string to show, and so also the number already shown. Firing
        /// opens when it passes 7 and hyperspace when it passes 8, but only while there is no
        /// sub-mode.
        /// </summary>
        private int currentTutorialStringIndex;

        private bool hasPopupMessage;
        /// <summary>
        /// Read through the PopupMessage getter, which also clears hasPopupMessage.
        /// </summary>
        private string popupMessage;

        /// <summary>
        /// The three sub-mode rule objects exist for the whole tutorial; only the one in
        /// currentGameRules receives events and updates.
        /// </summary>
        private MeteorSwarmGameRules meteorSwarmGameRules;
        private SurvivalGameRules survivalGameRules;
        private ClassicGameRules classicGameRules;

        /// <summary>
        /// Null for the whole Controls stage. Every delegating member checks it and falls back to
        /// empty strings, false or the base behaviour.
        /// </summary>
        private IGameRules currentGameRules;

        #region MeteorSwarmMode Fields

        /// <summary>
        /// Set on the first Update of the meteor swarm stage, which is also when the complete-level
        /// hint is shown.
        /// </summary>
        private bool msModeWaveTimeHasBeenSet;
        private bool msModeLargeMeteorHasBeenDestroyed;
        private bool msModeMediumMeteorHasBeenDestroyed;
        private bool msModeSmallMeteorHasBeenDestroyed;
        /// <summary>
        /// Size of the kill awaiting its hint. KillAsteroid fills it only when no kill is pending,
        /// and Update consumes it and clears msModeAsteroidDestroyed.
        /// </summary>
        private AsteroidSize msModeSizeOfDestroyedMeteor;
        private bool msModeAsteroidDestroyed;
        /// <summary>
        /// Set by StartNewWave once the meteor swarm level is above 0, and cleared when Update
        /// shows the bonus points hint.
        /// </summary>
        private bool msModeLevelComplete;
        private bool msModeBonusPointsShown;

        #endregion MeteorSwarmMode Fields

        #region SurvivalMode Fields

        /// <summary>
        /// Set by the IsPlayerFiringAllowed getter itself, the first time it is read during the
        /// survival stage.
        /// </summary>
        private bool survivalModeNoWeapons;
        private bool survivalModeBonusForNoHyperspace;
        private bool survivalModeMultiplerIncreaseForLevelCompletion;
        private bool survivalModeMultiplerDecreaseForPlayerDeath;
        private bool survivalModeCompleteLevel;

        #endregion SurvivalMode Fields

        #region ClassicMode Fields

        private bool classicModeCompleteLevel;
        private bool classicModeSingleShotKills;
        /// <summary>
        /// Set by StartNewWave when the classic rules report a level above 1.
        /// </summary>
        private bool classicModeCompletedAtLeastOneLevel;

        #endregion ClassicMode Fields

        #endregion Fields

        #region Initialization
        /// <summary>
        /// Construct a new tutorial mode game rules.
        /// </summary>
        public TutorialGameRules(ref IHighScoreService highScoreService) : 
            base(new HighScoreTable(GameConstants.TUTORIAL_MODE_NAME, 1), "", NUMBER_OF_LIVES)
        {
            // Start at Controls with no sub-mode and a full five-second wait before the first
            // popup.
            tutorialStage = TutorialStage.Controls;
            timeBetweenPopups = TIME_BETWEEN_POPUPS;

            // Shown one by one in this order. Items 7 and 8 (FireWeapons and UseHyperspace) are
            // the points where firing and hyperspace begin to work.
            controlTutorialStrings = new List<string>();
            controlTutorialStrings.Add(Tutorial.IntroOne);
            controlTutorialStrings.Add(Tutorial.IntroTwo);
            controlTutorialStrings.Add(Tutorial.IntroThree);
            controlTutorialStrings.Add(Tutorial.Controls);
            controlTutorialStrings.Add(Tutorial.ExitTutorial);
            controlTutorialStrings.Add(Tutorial.RotatePlayer);
            controlTutorialStrings.Add(Tutorial.FireThrust);
            controlTutorialStrings.Add(Tutorial.FireWeapons);
            controlTutorialStrings.Add(Tutorial.UseHyperspace);
            controlTutorialStrings.Add(Tutorial.ExtraLives);

            hasPopupMessage = false;
            Level = 1;

            // Each sub-mode gets the local high score table for its own mode and the same single
            // life; the tutorial keeps its own one-entry table in the base.
            meteorSwarmGameRules = new MeteorSwarmGameRules(
                highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(GameConstants.METEOR_SWARM_MODE_NAME),
                NUMBER_OF_LIVES, "");
            survivalGameRules = new SurvivalGameRules(
                highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(GameConstants.SURVIVAL_MODE_NAME),
                NUMBER_OF_LIVES, "");
            classicGameRules = new ClassicGameRules(
                highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(GameConstants.CLASSIC_MODE_NAME),
                NUMBER_OF_LIVES, "");
        } 
        #endregion Initialisation

        #region Accessors & Properties

        #region Mode Properties

        /// <summary>
        /// Game mode name.  Once the tutorial is over the meteor swarm mode name is reported.
        /// </summary>
        public override string Name
        {
            get
            {
                // While the tutorial is running it reports its own name; once every hint set is
                // complete it reports the meteor swarm mode name instead.
                if (!IsGameOver)
                {
                    return GameConstants.TUTORIAL_MODE_NAME;
                }
                return GameConstants.METEOR_SWARM_MODE_NAME;
            }
        }

        public override string BackgroundTexture
        {
            get { return "Textures\\PIA11735_AsteroidBitesTheDust"; }
        }

        /// <summary>
        /// The asteroid manager, shared with each of the tutorial game modes.
        /// </summary>
        public override AsteroidManager AsteroidManager
        {
            protected get
            {
                return base.AsteroidManager;
            }
            set
            {
                // Handing the manager to all three sub-modes here means a stage switch only has to
                // change currentGameRules. SwitchToNextTutorialMode reads the base copy, so this
                // must be set before any switch.
                base.AsteroidManager = value;
                meteorSwarmGameRules.AsteroidManager = value;
                survivalGameRules.AsteroidManager = value;
                classicGameRules.AsteroidManager = value;
            }
        }

        /// <summary>
        /// The player, shared with each of the tutorial game modes.
        /// </summary>
        public override Player Player
        {
            protected get
            {
                return base.Player;
            }
            set
            {
                // As with the asteroid manager, every sub-mode gets the same player now, so
                // switching modes needs no re-wiring.
                base.Player = value;
                meteorSwarmGameRules.Player = value;
                survivalGameRules.Player = value;
                classicGameRules.Player = value;
            }
        }

        #endregion Mode Properties

        #region Status Properties
        /// <summary>
        /// Top Left status description
        /// </summary>
        public override string TopLeftStatusHeader
        {
            get
            {
                // Headers and values come from the active sub-mode, and are empty during the
                // Controls stage.
                return currentGameRules != null ? currentGameRules.TopLeftStatusHeader : string.Empty;
            }
        }

        /// <summary>
        /// Top Left status value
        /// </summary>
        public override string TopLeftStatusValue
        {
            get { return currentGameRules != null ? currentGameRules.TopLeftStatusValue : string.Empty; }
        }

        /// <summary>
        /// Top Center status description
        /// </summary>
        public override string TopCenterStatusHeader
        {
            get
            {
                return currentGameRules != null ? currentGameRules.TopCenterStatusHeader : string.Empty;
            }
        }

        /// <summary>
        /// Top Center status value
        /// </summary>
        public override string TopCenterStatusValue
        {
            get { return currentGameRules != null ? currentGameRules.TopCenterStatusValue : string.Empty; }
        }

        /// <summary>
        /// Top Right status description
        /// </summary>
        public override string TopRightStatusHeader
        {
            // Unlike the left and centre slots, the top right always shows the default player name
            // and the tutorial's own score rather than the sub-mode's.
            get { return currentGameRules != null ? GameConstants.DEFAULT_HIGH_SCORE_PLAYER_NAME : string.Empty; }
        }

        /// <summary>
        /// Top Right status value
        /// </summary>
        public override string TopRightStatusValue
        {
            get { return currentGameRules != null ? ScoreDisplay : string.Empty; }
        }

        /// <summary>
        /// Bottom Left status description
        /// </summary>
        public override string BottomLeftStatusHeader
        {
            // Lives and level come from the tutorial's base rules, not from the active sub-mode.
            get { return currentGameRules != null ? GameConstants.LIVES_PREFIX : string.Empty; }
        }

        /// <summary>
        /// Bottom Left status value
        /// </summary>
        public override string BottomLeftStatusValue
        {
            get { return currentGameRules != null ? LivesDisplay : string.Empty; }
        }

        /// <summary>
        /// Bottom Center status description
        /// </summary>
        public override string BottomCenterStatusHeader
        {
            get { return currentGameRules != null ? currentGameRules.BottomCenterStatusHeader : string.Empty; }
        }

        /// <summary>
        /// Bottom Center status value
        /// </summary>
        public override string BottomCenterStatusValue
        {
            get { return currentGameRules != null ? currentGameRules.BottomCenterStatusValue : string.Empty; }
        }

        /// <summary>
        /// Bottom right status description
        /// </summary>
        public override string BottomRightStatusHeader
        {
            get { return currentGameRules != null ? GameConstants.LEVEL_PREFIX : string.Empty; }
        }

        /// <summary>
        /// Bottom right status value
        /// </summary>
        public override string BottomRightStatusValue
        {
            get { return currentGameRules != null ? LevelDisplay : string.Empty; }
        }

        /// <summary>
        /// Secondary high score
        /// </summary>
        public override string SecondaryHighScoreValue
        {
            get { return currentGameRules != null ? currentGameRules.SecondaryHighScoreValue : string.Empty; }
        }

        #endregion Status Properties

        #region Game Property Overrides

        /// <summary>
        /// Game over flag.  The tutorial is over once all of the mode hints have been displayed.
        /// </summary>
        public override bool IsGameOver
        {
            get
            {
                // No stage check is made here: the three hint sets alone decide game over, which
                // can only happen while the classic stage is running, since earlier stages switch
                // away as soon as their set completes.
                return AllMeteorSwarmHintsDisplayed && AllSurvivalHintsDisplayed && AllClassicHintsDisplayed;
            }
        }

        /// <summary>
        /// Indicates whether asteroids should be spawned or transferred to the active asteroids list
        /// </summary>
        public override bool IsAsteroidSpawnRequired
        {
            // False throughout the Controls stage, so no asteroids spawn while the control tips
            // are shown.
            get { return currentGameRules != null && currentGameRules.IsAsteroidSpawnRequired; }
        }

        /// <summary>
        /// Extends play, the classic mode only requests this value
        /// </summary>
        public override bool IsExtendPlay
        {
            get { return currentGameRules != null && currentGameRules.IsExtendPlay; }
        }

        /// <summary>
        /// Returns true if an alarm sound is required for the players new level of hit points.
        /// </summary>
        public override bool IsAlarmRequired
        {
            get { return currentGameRules != null && currentGameRules.IsAlarmRequired; }
        }

        /// <summary>
        /// Hitpoints enabled flag.
        /// </summary>
        public override bool HitpointsEnabled
        {
            get { return currentGameRules != null && currentGameRules.HitpointsEnabled; }
        }

        /// <summary>
        /// Player firing allowed flag.  Firing is disabled during the early intro messages.
        /// </summary>
        public override bool IsPlayerFiringAllowed
        {
            get
            {
                // This getter has a side effect. The first read during the survival stage raises
                // the no-weapons hint and returns false for that one read; later reads delegate
                // normally.
                if (tutorialStage == TutorialStage.SurvivalMode && !survivalModeNoWeapons)
                {
                    survivalModeNoWeapons = true;
                    hasPopupMessage = true;
                    PopupMessage = Tutorial.SurvivalModeNoWeapons;
                    return false;
                }
                // With no sub-mode, firing opens once the index passes 7. The index becomes 8
                // right after item 7 (FireWeapons) is issued, so firing works from that popup on.
                if (currentGameRules != null)
                {
                    return currentGameRules.IsPlayerFiringAllowed;
                }
                else
                {
                    // Most of the earlier 'Intro' messages do not specify that the player can use weapons
                    // therefore we need to disable the player from firing for these specific messages.
                    return currentTutorialStringIndex <= 7 ? false : true;
                }
            }

        }

        /// <summary>
        /// Hints Enabled flag.  In this case we never want hints to appear (they are modal like messages)
        /// </summary>
        public override bool HintsEnabled
        {
            // Kept false because the tutorial shows its guidance through popup messages instead.
            get { return false; }
        }        
        #endregion Game Property Overrides

        #region Message Popup Properties

        /// <summary>
        /// Identifies whether or not there is a popup message.
        /// </summary>
        public override bool HasPopupMessage
        {
            get { return hasPopupMessage; }
        }
        
        public override string PopupMessage
        {
            get
            {
                // Reading consumes the message, so callers must check HasPopupMessage before the
                // one read that displays it.
                hasPopupMessage = false;
                return popupMessage;
            }
            protected set
            {
                popupMessage = value;
            }
        }
        #endregion Message Popup Properties

                #region Status Message Overrides

        public override bool HasStatusMessage
        {
            get { return currentGameRules != null && currentGameRules.HasStatusMessage; }
        }

        public override List<string> StatusMessages
        {
            get
            {
                // Status messages come from the active sub-mode, or from the base rules during the
                // Controls stage.
                if (currentGameRules != null)
                {
                    return currentGameRules.StatusMessages;
                }
                else
                {
                    return base.StatusMessages;
                }

            }
        }

        #endregion Status Message Overrides

        #endregion Accessors

        #region Mode Specific Action Triggered Requests

        /// <summary>
        /// Triggers a player hyperspace jump, which indicates that the player has activated hyperspace
        /// </summary>
        public override void PlayerHyperspaceJump(GameTime gameTime)
        {
            if (currentGameRules != null)
            {
                // The sub-mode sees the jump first; the survival no-hyperspace hint is then raised
                // at most once, and StartNewWave can raise the same hint if no jump happens first.
                currentGameRules.PlayerHyperspaceJump(gameTime);

                if (tutorialStage == TutorialStage.SurvivalMode)
                {
                    // This hint is just once off, so that we are only presenting each tutorial info point once.
                    if (!survivalModeBonusForNoHyperspace)
                    {
                        survivalModeBonusForNoHyperspace = true;
                        hasPopupMessage = true;
                        PopupMessage = Tutorial.SurvivalModeNoHyperspaceBonus;
                    }
                }
            }
            else
            {
                // During the intro messages the hyperspace jump is ignored until the hyperspace message has been shown
                if (currentTutorialStringIndex > 8)
                {
                    // Reached only with no sub-mode. An index above 8 means item 8 (UseHyperspace)
                    // has already been issued, so earlier jumps are silently ignored.
                    base.PlayerHyperspaceJump(gameTime);
                }
            }
        }

        /// <summary>
        /// Kills the player, passing the death on to the current tutorial mode.
        /// </summary>
        public override void KillPlayer()
        {
            // With no sub-mode, a death is not passed anywhere, not even to the base rules, so the
            // single life is not spent during the control tips.
            if (currentGameRules != null)
            {
                currentGameRules.KillPlayer();
                if (tutorialStage == TutorialStage.SurvivalMode)
                {
                    // This hint is just once off, so that we are only presenting each tutorial info point once.
                    if (!survivalModeMultiplerDecreaseForPlayerDeath)
                    {
                        survivalModeMultiplerDecreaseForPlayerDeath = true;
                        hasPopupMessage = true;
                        PopupMessage = Tutorial.SurvivalModeMultiplierDecrease;
                    }
                }
            }
        }

        /// <summary>
        /// Destroys the asteroid, passing the kill on to the current tutorial mode.
        /// </summary>
        /// <param name="asteroidSize">The size of the asteroid that was destroyed.</param>
        public override void KillAsteroid(AsteroidSize asteroidSize)
        {
            if (currentGameRules != null)
            {
                // The kill is forwarded first, and then only the hint bookkeeping happens here;
                // with no sub-mode the call does nothing.
                currentGameRules.KillAsteroid(asteroidSize);

                if (tutorialStage == TutorialStage.MeteorSwarmMode)
                {
                    // Don't want to confuse the player, only display tip for one asteroid kill at a time.
                    if (!msModeAsteroidDestroyed)
                    {
                        // Only the first kill since the last Update is recorded. If a large and a
                        // small asteroid die in the same frame, only the large one's size is
                        // considered.
                        msModeAsteroidDestroyed = true;
                        msModeSizeOfDestroyedMeteor = asteroidSize;
                    }
                }
                else if (tutorialStage == TutorialStage.ClassicMode)
                {
                    if (!classicModeSingleShotKills)
                    {
                        // The classic one-shot hint is raised on the first kill of that stage.
                        classicModeSingleShotKills = true;
                        hasPopupMessage = true;
                        PopupMessage = Tutorial.ClassicModeOneShotKills;
                    }
                }
            }
        } 

        #endregion Mode Specific Action Triggered Requests

        #region Time Triggered Actions

        /// <summary>
        /// Spawns a new wave of asteroids - that can get pretty crowded!
        /// </summary>
        public override void StartNewWave()
        {
            // No wave is started in the Controls or Complete stages, and this also guards the
            // currentGameRules call below, which is null during Controls.
            if (!ActivateMeteors)
            {
                return;
            }
            else
            {
                switch (tutorialStage)
                {
                    case TutorialStage.MeteorSwarmMode:
                        // A meteor swarm level above 0 marks a finished level; the next Update
                        // turns this into the bonus points hint.
                        if (meteorSwarmGameRules.Level > 0)
                        {
                            msModeLevelComplete = true;
                        }

                        // The stage switch happens before the StartNewWave call below, so that
                        // call starts the first wave of the newly selected mode.
                        if (AllMeteorSwarmHintsDisplayed)
                        {
                            SwitchToNextTutorialMode(TutorialStage.SurvivalMode, survivalGameRules, Tutorial.SurvivalMode);
                        }
                        break;
                    case TutorialStage.SurvivalMode:
                        // Unfinished survival hints are raised one per wave: the hyperspace bonus
                        // first, then the multiplier increase.
                        if (AllSurvivalHintsDisplayed)
                        {
                            SwitchToNextTutorialMode(TutorialStage.ClassicMode, classicGameRules, Tutorial.ClassicMode);
                        }
                        else
                        {
                            // This hint is just once off, so that we are only presenting each tutorial info point once.
                            if (!survivalModeBonusForNoHyperspace)
                            {
                                survivalModeBonusForNoHyperspace = true;
                                hasPopupMessage = true;
                                PopupMessage = Tutorial.SurvivalModeNoHyperspaceBonus;
                            }
                            else if (!survivalModeMultiplerIncreaseForLevelCompletion)
                            {
                                survivalModeMultiplerIncreaseForLevelCompletion = true;
                                hasPopupMessage = true;
                                PopupMessage = Tutorial.SurvivalModeMultiplierIncrease;
                            }
                        }
                        break;
                    case TutorialStage.ClassicMode:
                        // The level is read before the classic rules' own StartNewWave is called
                        // below.
                        if (classicGameRules.Level > 1)
                        {
                            classicModeCompletedAtLeastOneLevel = true;
                        }
                        break;
                }

                // currentGameRules is always set here, because every stage that passes the
                // ActivateMeteors check was entered through SwitchToNextTutorialMode.
                currentGameRules.StartNewWave();
            }
        }
        
        /// <summary>
        /// Updates the current tutorial mode and shows the next tutorial message when required.
        /// </summary>
        /// <param name="gameTime">The XNA gameTime object.</param>
        public override void Update(GameTime gameTime)
        {
            // The base rules update on every call, even after the tutorial has reached Complete.
            base.Update(gameTime);

            // Don't update the tutorial if all hints are displayed
            if (tutorialStage == TutorialStage.Complete)
            {
                return;
            }

            if (currentGameRules != null)
            {
                // The sub-mode updates before the hint logic, so flags set by its events this
                // frame are seen below.
                currentGameRules.Update(gameTime);
            }

            switch (tutorialStage)
            {
                case TutorialStage.Controls:
                    // For example, at 60 frames per second each call removes about 16.7 ms, so a
                    // popup is issued about every 300 frames; after ten popups the eleventh expiry
                    // switches to meteor swarm, roughly 55 seconds in.
                    timeBetweenPopups -= gameTime.ElapsedGameTime;
                    if (timeBetweenPopups <= TimeSpan.Zero)
                    {
                        // Once the index equals Count, every string has been shown. The stage
                        // switches to meteor swarm and returns, so no further popup is indexed
                        // past the end.
                        if (currentTutorialStringIndex == controlTutorialStrings.Count)
                        {
                            SwitchToNextTutorialMode(TutorialStage.MeteorSwarmMode, meteorSwarmGameRules, Tutorial.MSMode);
                            return;
                        }

                        hasPopupMessage = true;
                        // The post-increment issues the current string and moves to the next in
                        // one step.
                        PopupMessage = controlTutorialStrings[currentTutorialStringIndex++];
                        timeBetweenPopups = TIME_BETWEEN_POPUPS;
                    }
                    else
                    {
                        // Clears the flag on each frame between popups, so a popup not read on the
                        // frame it was issued is dropped.
                        hasPopupMessage = false;
                    }
                    break;
                case TutorialStage.MeteorSwarmMode:
                    // The first meteor swarm Update issues the complete-level hint.
                    if (!msModeWaveTimeHasBeenSet)
                    {
                        msModeWaveTimeHasBeenSet = true;
                        hasPopupMessage = true;
                        PopupMessage = Tutorial.MSModeCompleteLevel;
                    }
                    else
                    {
                        // The bonus points hint wins over a pending size hint, which then waits
                        // for a later frame because msModeAsteroidDestroyed is not cleared on this
                        // path.
                        if (msModeLevelComplete && !msModeBonusPointsShown)
                        {
                            msModeBonusPointsShown = true;
                            msModeLevelComplete = false;
                            hasPopupMessage = true;
                            PopupMessage = Tutorial.MSModeBonusPoints;
                        }
                        else if (msModeAsteroidDestroyed)
                        {
                            // Each size raises its hint only once; a repeat kill of an already
                            // covered size shows nothing.
                            switch (msModeSizeOfDestroyedMeteor)
                            {
                                case AsteroidSize.LARGE:
                                    if (!msModeLargeMeteorHasBeenDestroyed)
                                    {
                                        msModeLargeMeteorHasBeenDestroyed = true;
                                        hasPopupMessage = true;
                                        PopupMessage = Tutorial.MSModeLargeMeteorHitPoints;
                                    }
                                    break;
                                case AsteroidSize.MEDIUM:
                                    if (!msModeMediumMeteorHasBeenDestroyed)
                                    {
                                        msModeMediumMeteorHasBeenDestroyed = true;
                                        hasPopupMessage = true;
                                        PopupMessage = Tutorial.MSModeMediumMeteorHitPoints;
                                    }
                                    break;
                                case AsteroidSize.SMALL:
                                    if (!msModeSmallMeteorHasBeenDestroyed)
                                    {
                                        msModeSmallMeteorHasBeenDestroyed = true;
                                        hasPopupMessage = true;
                                        PopupMessage = Tutorial.MSModeSmallMeteorHitPoints;
                                    }
                                    break;
                            }

                            // Cleared even when that size was already covered, so the next kill
                            // can be recorded.
                            msModeAsteroidDestroyed = false;
                        }
                    }
                    break;
                case TutorialStage.SurvivalMode:
                    // On the first Update of the survival stage, the complete-level hint is issued
                    // once.
                    if (!survivalModeCompleteLevel)
                    {
                        survivalModeCompleteLevel = true;
                        hasPopupMessage = true;
                        PopupMessage = Tutorial.SurvivalModeCompleteLevel;
                    }
                    break;
                case TutorialStage.ClassicMode:
                    if (!classicModeCompleteLevel)
                    {
                        // On the first Update of the classic stage, the complete-level hint is
                        // issued once.
                        classicModeCompleteLevel = true;
                        hasPopupMessage = true;
                        PopupMessage = Tutorial.ClassicModeCompleteLevel;
                    }
                    break;
            }
        }

        #endregion Time Triggered Actions

        #region Private Methods

        private void SwitchToNextTutorialMode(TutorialStage newTutorialStage, IGameRules newGameRules, string newPopupMessage)
        {
            tutorialStage = newTutorialStage;
            currentGameRules = newGameRules;
            // Asks the display to reposition its labels, since the new mode supplies different
            // headers.
            UpdateLabelPositions = true;
            hasPopupMessage = true;
            PopupMessage = newPopupMessage;

            // Removes the previous stage's asteroids so the new mode starts with an empty field.
            // This reads AsteroidManager through the protected getter, so it must already have
            // been assigned.
            this.AsteroidManager.RemoveAllActiveAsteroids();
        }

        private bool ActivateMeteors
        {
            // True for the meteor swarm, survival and classic stages.
            get { return !((tutorialStage == TutorialStage.Controls) || (tutorialStage == TutorialStage.Complete)); }
        }

        private bool AllMeteorSwarmHintsDisplayed
        {
            get
            {
                // Every meteor swarm flag must be set: the intro hint, one kill of each size, and
                // the bonus points hint.
                return msModeWaveTimeHasBeenSet && msModeLargeMeteorHasBeenDestroyed &&
                    msModeMediumMeteorHasBeenDestroyed && msModeSmallMeteorHasBeenDestroyed && msModeBonusPointsShown;
            }
        }

        private bool AllSurvivalHintsDisplayed
        {
            get
            {
                // Every survival flag must be set, including the no-weapons hint, which is raised
                // from the IsPlayerFiringAllowed getter.
                return survivalModeCompleteLevel && survivalModeBonusForNoHyperspace && survivalModeMultiplerDecreaseForPlayerDeath &&
                    survivalModeMultiplerIncreaseForLevelCompletion && survivalModeNoWeapons;
            }
        }

        private bool AllClassicHintsDisplayed
        {
            get
            {
                // The classic stage is done after its intro hint, the first kill and a level above
                // 1.
                return classicModeCompleteLevel && classicModeSingleShotKills && classicModeCompletedAtLeastOneLevel;
            }
        }
        
        #endregion Private Methods
    }
}
