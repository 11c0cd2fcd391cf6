/*
 * Broadcasts a process-wide notification: any code may subscribe to the static event, and
 * fire_usb_event raises it with a null sender and the given arguments.
 */
using System;
using System.Windows.Forms;


namespace BaseBlockControls

{
    public static class usb_event
    {
        public static event System.EventHandler usb_event_handler;


        public static void fire_usb_event(System.EventArgs args)
        {
            // Reading the event into a local first keeps the null check and the call on the same
            // delegate, even if handlers are removed meanwhile.
            System.EventHandler handler = usb_event.usb_event_handler;
            if (handler != null)
            {
                handler((object)null, args);
            }
        }

    }

}
