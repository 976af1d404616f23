using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RockBlaster.Screens
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : AlertBoxScreen
    {
        /// <summary>
        /// Assign a cancelled event method that can be called when the message is dismissed via cancel.
        /// </summary>
        public event EventHandler<EventArgs> Cancelled;

        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : base(message)
        {
            // Cancelling is handled here, so the base class only needs to deal with accepting.
            this.UsageText = UIScreenStrings.MessageBoxUsage;
        }


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(ref List<string> messages)
            : base(ref messages)
        {
            this.UsageText = UIScreenStrings.MessageBoxUsage;
        }

        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // We need a special accept action name for back buttons within configuration and save game screens.
            this.AcceptActionName = "MenuAccept";     
        }

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput()
        {
            base.HandleInput();

            // Listeners run before the screen closes, so they can still read its state.
            if (this.ActiveGameInputMapper.MenuCancel)
            {
                // The event may have no listeners; the screen then just closes.
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);

                ExitScreen();
            }
        }
    }
}
