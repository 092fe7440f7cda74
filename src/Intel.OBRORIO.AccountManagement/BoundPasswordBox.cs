/*
 * Attached property that lets a PasswordBox's Password, which is not itself bindable, take part in
 * data binding. Changes flow both ways: setting BoundPassword writes the box's Password, and the
 * box's PasswordChanged event writes BoundPassword back, with a static flag breaking the loop
 * between the two.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intel.OBRORIO.AccountManagement
{
    public class BoundPasswordBox
    {
        /// <summary>
        /// Static, so one flag is shared by every PasswordBox that uses this property. It is true
        /// only while PasswordChanged is pushing a typed value into BoundPassword.
        /// </summary>
        private static bool _updating;

        public static readonly DependencyProperty BoundPasswordProperty =
            DependencyProperty.RegisterAttached("BoundPassword",
                                                typeof (string),
                                                typeof (BoundPasswordBox),
                                                new FrameworkPropertyMetadata(string.Empty,
                                                                              OnBoundPasswordChanged));

        public static string GetBoundPassword(DependencyObject d)
        {
            return (string) d.GetValue(BoundPasswordProperty);
        }


        public static void SetBoundPassword(DependencyObject d, string value)
        {
            d.SetValue(BoundPasswordProperty, value);
        }


        private static void OnBoundPasswordChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;

            // avoid recursive updating by ignoring the box's changed event
            if (box != null)
            {
                // Detaching here and reattaching at the end leaves exactly one PasswordChanged
                // subscription per box, however many times the property changes.
                box.PasswordChanged -= PasswordChanged;
            }

            if (e.NewValue != null)
            {
                // When the change came from the user typing, the box already holds this text, so
                // it is not written back.
                if (!_updating)
                {
                    box.Password = e.NewValue.ToString();
                }
            }
            else
            {
                box.Password = string.Empty;
            }

            // now safe to update when the box's password changes
            box.PasswordChanged += PasswordChanged;
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = sender as PasswordBox;

            // set a flag to indicate that we're updating the password
            _updating = true;

            // push the new password into the BoundPassword property
            SetBoundPassword(box, box.Password);
            _updating = false;
        }
    }
}
