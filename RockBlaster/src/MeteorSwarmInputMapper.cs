/*
 * Translates one player's gamepad and keyboard state into game actions for ship control,
 * high-score name entry and rumble feedback. It builds on the GameInputMapper base's current pad
 * state and key-mapping helpers. Analogue inputs give priority to the pad and fall back to keys
 * bound to action names from GameConstants. Button actions accept either the pad button or the
 * bound key. The high-score properties reuse the flight controls, so A or the fire key both shoots
 * and enters a letter, and B or the hyperspace key both jumps and deletes one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ThraeX.Input;

namespace RockBlaster
{
    public class MeteorSwarmInputMapper : GameInputMapper
    {
        public MeteorSwarmInputMapper(PlayerIndex playerIndex)
            : base(playerIndex)
        { }

        /// <summary>
        /// Returns the left stick's X deflection when it is non-zero. Otherwise the D-pad gives -1
        /// for left or 1 for right, and left wins if both are pressed. Only when the stick is
        /// centred and neither D-pad direction is pressed do the turn keys decide, through
        /// IsKeyDownForThumbstick.
        /// </summary>
        public float Rotation
        {
            get
            {
                if (CurrentGamePadState.ThumbSticks.Left.X != 0)
                {
                    return CurrentGamePadState.ThumbSticks.Left.X;
                }
                else if (CurrentGamePadState.DPad.Left == ButtonState.Pressed)
                {
                    return -1.0f;
                }
                else if (CurrentGamePadState.DPad.Right == ButtonState.Pressed)
                {
                    return 1.0f;
                }
                else
                {
                    return IsKeyDownForThumbstick(GetKeyForAction(GameConstants.TURN_LEFT_ACTION),
                        GetKeyForAction(GameConstants.TURN_RIGHT_ACTION));
                }
            }
        }

        /// <summary>
        /// The right trigger takes precedence over the left, so a right trigger at 0.5 returns 0.5
        /// even with the left fully pulled. The thrust key is consulted only when both triggers
        /// read exactly zero.
        /// </summary>
        public float Thrust
        {
            get
            {
                if (CurrentGamePadState.Triggers.Right != 0)
                {
                    return CurrentGamePadState.Triggers.Right;
                }
                else if (CurrentGamePadState.Triggers.Left != 0)
                {
                    return CurrentGamePadState.Triggers.Left;
                }
                else
                {
                    return IsKeyDownForTrigger(GetKeyForAction(GameConstants.THRUST_ACTION));
                }
            }
        }

        public bool FireWeapon
        {
            get
            {
                return IsButtonReleased(Buttons.A) || 
                    IsKeyReleased(GetKeyForAction(GameConstants.FIRE_WEAPON_ACTION));
            }
        }

        public bool EnterHyperspace
        {
            get
            {
                return IsButtonReleased(Buttons.B) ||
                    IsKeyReleased(GetKeyForAction(GameConstants.HYPERSPACE_ACTION));
            }
        }

        /// <summary>
        /// The four scroll members pass the base class's menu up and down tap and hold-time values
        /// through unchanged, so the name-entry screen scrolls exactly as menus do.
        /// </summary>
        public bool HighScoreScrollUpTap
        {
            get
            {
                return MenuUpTap;
            }
        }

        public TimeSpan HighScoreScrollUpTime
        {
            get
            {
                return MenuUpTime;
            }
        }

        public bool HighScoreScrollDownTap
        {
            get
            {
                return MenuDownTap;
            }
        }

        public TimeSpan HighScoreScrollDownTime
        {
            get
            {
                return MenuDownTime;
            }
        }

        public bool HighScoreEnterLetter
        {
            get
            {
                return IsButtonReleased(Buttons.A) ||
                    IsKeyReleased(GetKeyForAction(GameConstants.FIRE_WEAPON_ACTION));
            }
        }

        public bool HighScoreDeleteLetter
        {
            get
            {
                return IsButtonReleased(Buttons.B) ||
                    IsKeyReleased(GetKeyForAction(GameConstants.HYPERSPACE_ACTION));
            }
        }

        /// <summary>
        /// Accepting a name uses the Start button or the Enter key directly, not a key looked up
        /// through GetKeyForAction. The same fixed pattern applies to the C key for changing
        /// tables.
        /// </summary>
        public bool HighScoreAccept
        {
            get
            {
                return IsButtonReleased(Buttons.Start) ||
                    IsKeyReleased(Keys.Enter);
            }
        }

        public bool ChangeHighScoreTable
        {
            get
            {
                return IsButtonReleased(Buttons.Y) ||
                    IsKeyReleased(Keys.C);
            }
        }

        public void EngineRumble(float thrustAmount)
        {
            // This code expects that thrustAmount will be set to zero when thrust is no
            // longer being applied to the player ship.
            if (thrustAmount == 0)
            {
                KillRumble();
                return;
            }

            // Non-zero thrust is scaled by FormulaHelpers before reaching SetRumble, so the rumble
            // strength follows that scaling rather than the raw trigger value.
            float normalisedThrustAmount = FormulaHelpers.NormaliseThrustAmount(thrustAmount);
            SetRumble(normalisedThrustAmount);
        }

        /// <summary>
        /// Configures a timed rumble of strength 0.4 lasting three seconds. The strength and
        /// duration are assigned before EnableTimedRumble is switched on.
        /// </summary>
        public void ExplosionRumble()
        {
            RumbleStrength = 0.4f;
            RumbleTime = new TimeSpan(0, 0, 3);
            EnableTimedRumble = true;
        }
    }
}
