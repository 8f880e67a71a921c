using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A plain Editor, drawn by RxEditorCustomRenderer.
    /// </summary>
    public class RxEditor : Editor
    {
        public RxEditor()
        {
        }
    }
}
