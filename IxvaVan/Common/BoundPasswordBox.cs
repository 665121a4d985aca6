namespace IxvaVan.Common
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Attached property that lets a PasswordBox's password take part in binding, since Password
    /// itself is not a dependency property.
    /// </summary>
    public class BoundPasswordBox
    {
        public static readonly DependencyProperty BoundPasswordProperty = DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(BoundPasswordBox), new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnBoundPasswordChanged)));
        private static bool _updating = false;

        public static string GetBoundPassword(DependencyObject d)
        {
            return (string)d.GetValue(BoundPasswordProperty);
        }

        public static void SetBoundPassword(DependencyObject d, string value)
        {
            d.SetValue(BoundPasswordProperty, value);
        }

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = d as PasswordBox;
            if (box != null)
            {
                // Removing before re-adding keeps exactly one handler attached, however often the
                // value changes.
                box.PasswordChanged -= PasswordChanged;
            }


            if (e.NewValue != null)
            {
                // Skips writing back when the change came from typing in the box, so its own text
                // is not reset.
                if (!_updating)
                {
                    box.Password = e.NewValue.ToString();
                }
            }
            else
            {
                box.Password = string.Empty;
            }

            box.PasswordChanged += PasswordChanged;
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox password = sender as PasswordBox;
            _updating = true;
            SetBoundPassword(password, password.Password);
            _updating = false;
        }

    }
}
