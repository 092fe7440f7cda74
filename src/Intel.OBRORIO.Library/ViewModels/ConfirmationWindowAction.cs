/*
 * Shows a ConfirmationWindow for a Prism interaction request whose context is a Confirmation, and
 * runs the request's callback once that window closes. Show is not modal, so Invoke returns before
 * the user answers and the callback is the requester's only signal. Any other argument or context
 * type is ignored.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Intel.OBRORIO.Library.Views;

namespace Intel.OBRORIO.Library.ViewModels
{
    public class ConfirmationWindowAction : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            var args = parameter as InteractionRequestedEventArgs;
            if (args != null)
            {
                var confirmation = args.Context as Confirmation;
                if (confirmation != null)
                {
                    var window = new ConfirmationWindow(confirmation);

                    EventHandler closeHandler = null;
                    closeHandler = (sender, e) =>
                    {
                        // The handler detaches itself before the callback, so the callback runs
                        // exactly once per window.
                        window.Closed -= closeHandler;

                        args.Callback();
                    };

                    window.Closed += closeHandler;

                    window.Show();
                }
            }
        }
    }
}
