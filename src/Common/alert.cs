/*
 * Shows a coloured toast notification with a title, body text and an icon chosen by an enumType
 * value. Two overloads, one for a Form and one for a UserControl, do the same work. Each one hands
 * the build-and-show step to the UI thread of the given control, so callers on background threads
 * can use it.
 */
using IxsaVo.enums;
using IxsaVo.Properties;
using System.Windows.Forms;
using Tulpep.NotificationWindow;

namespace IxsaVo.Common
{
    public class alert
    {
        /// <summary>
        /// The form is only used to reach its UI thread; the popup is a separate window and is not
        /// parented to it.
        /// </summary>
        public static void NotificationAlert(Form from, string title, string contentText, enumType enumtype)
        {
            // Control.Invoke runs the lambda synchronously on the thread that owns the form's
            // handle and blocks the caller until the popup has been shown.
            from.Invoke(new MethodInvoker(() =>
            {
                PopupNotifier popup = new PopupNotifier();
                popup.TitleText = title;
                popup.ContentText = contentText;

                // The header, title and content text are white for every type; only the body
                // colour and image change in the switch below.
                popup.HeaderColor = System.Drawing.Color.White; // Header background color
                popup.TitleColor = System.Drawing.Color.White;    // Title text color
                popup.ContentColor = System.Drawing.Color.White;  // Content text color



                // For example, enumType.Warning gives the warning resource image on a DarkOrange
                // body.
                switch (enumtype)
                {
                    case enumType.Success:
                        popup.Image = Resources.success;
                        popup.BodyColor = System.Drawing.Color.SeaGreen;

                        break;
                    case enumType.Warning:
                        popup.Image = Resources.warning;
                        popup.BodyColor = System.Drawing.Color.DarkOrange;
                        break;
                    case enumType.Error:
                        popup.Image = Resources.error;
                        popup.BodyColor = System.Drawing.Color.DarkRed;
                        break;
                    case enumType.Info:
                        popup.Image = Resources.Info;
                        popup.BodyColor = System.Drawing.Color.RoyalBlue;
                        break;
                    // Any other enum value shows the popup with no image and with PopupNotifier's
                    // own body colour.
                    default:
                        break;
                }
          
                // A new PopupNotifier is created on every call, so repeated alerts each get their
                // own window.
                popup.Popup();
            }));
        }

        /// <summary>
        /// Same steps as the Form overload, for callers that only hold a UserControl; a change to
        /// the colours or images has to be made in both.
        /// </summary>
        public static void NotificationAlert(UserControl from, string title, string contentText, enumType enumtype)
        {
            from.Invoke(new MethodInvoker(() =>
            {
                PopupNotifier popup = new PopupNotifier();
                popup.TitleText = title;
                popup.ContentText = contentText;

                popup.HeaderColor = System.Drawing.Color.White; // Header background color
                popup.TitleColor = System.Drawing.Color.White;    // Title text color
                popup.ContentColor = System.Drawing.Color.White;  // Content text color



                switch (enumtype)
                {
                    case enumType.Success:
                        popup.Image = Resources.success;
                        popup.BodyColor = System.Drawing.Color.SeaGreen;

                        break;
                    case enumType.Warning:
                        popup.Image = Resources.warning;
                        popup.BodyColor = System.Drawing.Color.DarkOrange;
                        break;
                    case enumType.Error:
                        popup.Image = Resources.error;
                        popup.BodyColor = System.Drawing.Color.DarkRed;
                        break;
                    case enumType.Info:
                        popup.Image = Resources.Info;
                        popup.BodyColor = System.Drawing.Color.RoyalBlue;
                        break;
                    default:
                        break;
                }

                popup.Popup();
            }));
        }
    }
}
