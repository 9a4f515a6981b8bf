using System.Windows.Forms;

namespace GUIClassHelper
{
    public static class GUIUtils
    {
        ///<summary>
        ///ermöglicht es, jeweils nur eine Childform zu erzeugen. 
        ///</summary> 
        ///<typeparam name="T">Typ der Childform</typeparam> 
        ///<param name="parentForm">parentform</param> 
        ///<returns>ChildForm</returns> 
        public static T ShowSingleChildform<T>(Form parentForm) where T : Form, new()
        {
            bool newInstance;
            return ShowSingleChildform<T>(parentForm, out newInstance);
        }

        ///<summary>
        ///ermöglicht es, jeweils nur eine Childform zu erzeugen. 
        ///</summary> 
        ///<typeparam name="T">Typ der Childform</typeparam> 
        ///<param name="parentForm">parentform</param> 
        ///<returns>ChildForm</returns> 
        public static T ShowSingleChildform<T>(Form parentForm, out bool newInstance) where T : Form, new()
        {
            T frm = null;
            // Matches the exact runtime type, so a subclass of T is not reused.
            foreach (Form f in parentForm.MdiChildren)
            {
                if (f.GetType() == typeof(T))
                {
                    frm = f as T;
                    break;
                }
            }
            if (frm == null)
            {
                newInstance = true;
                frm = new T();
                // MdiParent must be set before Show so the form opens inside the parent.
                frm.MdiParent = parentForm;
                //neues Fenster darf das aktuelle nicht überlappen: WindowState anpassen
                frm.WindowState = GetState(frm, parentForm);
                frm.Show();

            }
            else
            {
                newInstance = false;
                frm.BringToFront();
            }

            return frm;
        }

        private static FormWindowState GetState(Form frm, Form parent)
        { 
            //neues Fenster darf das aktuelle nicht überlappen: WindowState anpassen
            foreach (Form f in parent.MdiChildren)
            {
                // Copies the window state of the first other child found; a minimized child yields
                // Normal so the new window stays visible.
                if (f != frm)
                {
                    if (f.WindowState == FormWindowState.Minimized) return FormWindowState.Normal;
                    return f.WindowState;
                }
                    
            }
            // With no other children, the new window opens maximized.
            return FormWindowState.Maximized;
        }
    }
}
