/*
 * Declares a content control that fills itself and reports a minimal size, plus delegates for
 * per-item notifications and status text.
 */
namespace JallaRel.DbTools.App.StartPage
{
    using System.Drawing;

    internal interface IContentControl
    {
        void Fill();

        Size MinimalSize { get; }
    }

    internal delegate void ItemNotificationHandler(int index);

    internal delegate void StatusTextRequestedHandler(int index, ref string text);
}
