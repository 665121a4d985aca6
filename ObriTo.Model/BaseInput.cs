using CalvaBex.Common;
using System.Text;
using System.Web;

namespace ObriTo.Model
{
    //Base Data Input
    public class BaseInput
    {
        //Check validity of parameter with its own class, by default base input classes always return valid
        public virtual bool IsValid()
        {
            // Subclasses override this with their own required-field checks; the base class
            // accepts any state.
            return true;
        }

        //Return url encoded string
        public virtual string GetUrlEncodedString(string input)
        {
            //check whether input null or empty
            if (!string.IsNullOrEmpty(input))
            {
                //Encode and return
                return HttpUtility.UrlEncode(input);
            }
            //Else return empty string
            return string.Empty;
        }

        /// <summary>
        /// Adds the version fields every request carries. It expects result to already hold the
        /// class's own encoded parameters.
        /// </summary>
        public void AppendExtraParams(StringBuilder result)
        {
            // An empty builder gets no leading separator, so the output never begins with "&".
            if (result.Length > 0)
            {
                result.Append("&");
            }
            // Both values are URL-encoded, and a null or empty value is sent as an empty
            // parameter.
            result.AppendFormat("p_version={0}", GetUrlEncodedString(ApplicationUtils.GetProductVersion()));
            result.Append("&");
            result.AppendFormat("p_os_version={0}", GetUrlEncodedString(SystemUtils.GetOSVersion()));
        }
    }
}
