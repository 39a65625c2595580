using System.Windows;
using System.Windows.Controls;

namespace Welsaro.Components.AudioServer.WPF.View
{
    /// <summary>
    /// MVVM model to support password box inside Tool-Kit with-in editors (Like DataGrid Col Editor).
    /// </summary>
    public static class PasswordBoxAssistant
    {
        /// <summary>
        /// Default initialization for PasswordBox.
        /// User can enter any data.
        /// </summary>
        public static readonly DependencyProperty BoundPassword =
            DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxAssistant),
                                                new FrameworkPropertyMetadata(string.Empty, OnBoundPasswordChanged));

        /// <summary>
        /// Watch for any changes in the PasswordBox.
        /// </summary>
        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached("BindPassword",
                                                                                    typeof(bool),
                                                                                    typeof(PasswordBoxAssistant),
                                                                                    new PropertyMetadata(false,
                                                                                                         OnBindPasswordChanged));

        /// <summary>
        /// A per-box flag that is set while the box is pushing its own text into BoundPassword.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword =
            DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxAssistant));

        /// <summary>
        /// Pushes a changed bound value into the PasswordBox.
        /// </summary>
        /// <param name="d">This parameter represents the dependency property that was changed.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;

            if (d == null || !GetBindPassword(d))
            {
                return;
            }
            // The handler is detached while Password is assigned, so the assignment does not
            // re-enter HandlePasswordChanged.
            box.PasswordChanged -= HandlePasswordChanged;

            string newPassword = (string)e.NewValue;

            // While the box itself is the source of the change, its own value is not written back
            // into it.
            if (!GetUpdatingPassword(box))
            {
                box.Password = newPassword;
            }
            box.PasswordChanged += HandlePasswordChanged;
        }

        /// <summary>
        /// Attaches or detaches the password change handler
        /// </summary>
        /// <param name="dp">This parameter represents the dependency property that was changed.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var box = dp as PasswordBox;

            if (box == null)
            {
                return;
            }

            bool wasBound = (bool)(e.OldValue);
            bool needToBind = (bool)(e.NewValue);

            // The handler is removed before it may be re-added, so switching BindPassword never
            // leaves two subscriptions.
            if (wasBound)
            {
                box.PasswordChanged -= HandlePasswordChanged;
            }

            if (needToBind)
            {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        /// <summary>
        /// Copies the typed password into BoundPassword. The flag brackets the set so that
        /// OnBoundPasswordChanged leaves the box untouched.
        /// </summary>
        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = sender as PasswordBox;
            // set a flag to indicate that we are updating the password
            SetUpdatingPassword(box, true);
            // push the new password into the BoundPassword property
            SetBoundPassword(box, box.Password);
            SetUpdatingPassword(box, false);
        }

        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        public static string GetBoundPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundPassword);
        }

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }
}
