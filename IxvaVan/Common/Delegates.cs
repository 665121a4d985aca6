namespace IxvaVan.Common
{
    public class Delegates
    {
        public delegate void NotifyDelegate(object obj);

        /// <summary>
        /// Receives the view type and an optional wrapper, in that order.
        /// </summary>
        public delegate void RedirectUIDelegate(object[] obj);
    }
}
