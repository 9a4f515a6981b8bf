using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace navGuideDesktopV2.Forms
{
    /// <summary>
    /// Wie FormMehrfachAuswahlDialog, aber für genau ein Polygon (die Feldgrenze).
    /// </summary>
    public class FormAuswahlDialog : FormMehrfachAuswahlDialog
    {
        public FormAuswahlDialog()
        {
            clbPolygons.ItemCheck += new ItemCheckEventHandler(this.clbPolygons_ItemCheck);
            this.Load += (object sender, EventArgs e) =>
            {
                for (int i = 0; i < clbPolygons.Items.Count; i++)
                    clbPolygons.SetItemChecked(i, i == 0);
            };
        }

        private void clbPolygons_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue != CheckState.Checked)
                return;
            foreach (int index in new List<int>(clbPolygons.CheckedIndices.Cast<int>()))
            {
                if (index != e.Index)
                    clbPolygons.SetItemChecked(index, false);
            }
        }
    }
}
