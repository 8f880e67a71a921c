/*
 * Base view for registration steps, with virtual refresh, appear, disappear and save hooks for
 * subclasses; every base hook does nothing.
 */
using Xamarin.Forms;

namespace Dementia
{
    //---------------------------------------------------------
    public class RegistrerenPageView : ContentView
    {
        public RegistrerenPageView()
        {
        }

        //-----------------------------------------------------
        public virtual void Update()
        {

        }

        //-----------------------------------------------------
        public virtual void Appear()
        {
        }

        //-----------------------------------------------------
        public virtual void Disappear()
        {
        }

        //-----------------------------------------------------
        public virtual bool Save()
        {
            // By default Save reports false.
            return false;
        }
    }
}
