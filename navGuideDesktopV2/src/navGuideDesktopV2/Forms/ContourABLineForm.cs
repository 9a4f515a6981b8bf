using Peltator.Api.Math;
using System;
using System.Linq;
using System.Windows.Forms;

namespace navGuideDesktopV2.Forms
{
	public partial class ContourABLineForm : Form
	{
		public GeoPoint PointA { get; private set; }
		public GeoPoint PointB { get; private set; }

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ContourABLineForm"/> class.
		/// </summary>
		public ContourABLineForm()
		{
			InitializeComponent();

            // Captions are localized after InitializeComponent so they override the designer's
            // defaults.
            this.ml_UpdateControls();
		}

		#endregion

		#region EventHandlers

		/// <summary>
		/// Handles the Load event of the ContourABLineForm control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ContourABLineForm_Load(object sender, EventArgs e)
		{
			// The handlers are attached on Load, after InitializeComponent has created the
			// controls, and all four fields share the same checks.
			nudPointALatitude.KeyPress += (object s, KeyPressEventArgs ea) => { CheckValue((s as NumericUpDown), ea); };
			nudPointALongitude.KeyPress += (object s, KeyPressEventArgs ea) => { CheckValue((s as NumericUpDown), ea); };
			nudPointBLatitude.KeyPress += (object s, KeyPressEventArgs ea) => { CheckValue((s as NumericUpDown), ea); };
			nudPointBLongitude.KeyPress += (object s, KeyPressEventArgs ea) => { CheckValue((s as NumericUpDown), ea); };

			nudPointALatitude.TextChanged += (object s, EventArgs ea) => { CheckText((s as NumericUpDown)); };
			nudPointALongitude.TextChanged += (object s, EventArgs ea) => { CheckText((s as NumericUpDown)); };
			nudPointBLatitude.TextChanged += (object s, EventArgs ea) => { CheckText((s as NumericUpDown)); };
			nudPointBLongitude.TextChanged += (object s, EventArgs ea) => { CheckText((s as NumericUpDown)); };
		}

		/// <summary>
		/// Checks the value.
		/// </summary>
		/// <param name="numericUpDown">The numeric up down.</param>
		/// <param name="e">The <see cref="KeyPressEventArgs"/> instance containing the event data.</param>
		private void CheckValue(NumericUpDown numericUpDown, KeyPressEventArgs e)
		{
			if ((e.KeyChar == ',') || (e.KeyChar == '.'))
			{
				// Either ',' or '.' is replaced by the culture's decimal separator, so both keys
				// work under any regional setting.
				e.KeyChar = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray().First();
			}
		}

		/// <summary>
		/// Checks the text.
		/// </summary>
		/// <param name="numericUpDown">The numeric up down.</param>
		private void CheckText(NumericUpDown numericUpDown)
		{
			string text = numericUpDown.Text;
			// The split uses the current culture's separator, which matches because KeyPress
			// already rewrote ',' or '.' to it.
			string[] analysis = text.Split(new string[] { System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator }, StringSplitOptions.None);

			int integerPart;
			// A lone "-" or an empty text fails the parse and skips the range check, so partial
			// entries are allowed.
			if (int.TryParse(analysis[0], out integerPart))
			{
				// An integer part outside the control's Minimum..Maximum reverts to the last
				// accepted text; for example "95" in a latitude field (range -90..90) reverts.
				if ((integerPart < numericUpDown.Minimum) || (integerPart > numericUpDown.Maximum))
				{
					numericUpDown.Text = (numericUpDown.Tag as string) ?? string.Empty;
					numericUpDown.Select(0, 0);
				}
			}
			if (analysis.Count() == 2)
			{
				// More digits after the separator than DecimalPlaces allows (8 here) reverts to
				// the previous text, with the caret placed at the end; for example "12.123456789"
				// reverts.
				if (analysis[1].Length > numericUpDown.DecimalPlaces)
				{
					numericUpDown.Text = (numericUpDown.Tag as string) ?? string.Empty;
					numericUpDown.Select(numericUpDown.Text.Length, 0);
				}
			}

			// Tag holds the last text seen, so a rejected edit can be rolled back; this runs after
			// a revert too, storing the pre-revert text.
			numericUpDown.Tag = text;
		}

		/// <summary>
		/// Handles the Click event of the btnOK control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnOK_Click(object sender, EventArgs e)
		{
			// GeoPoint takes longitude first (X), then latitude (Y); the decimal values are
			// converted to double here.
			PointA = new GeoPoint((double)nudPointALongitude.Value, (double)nudPointALatitude.Value);
			PointB = new GeoPoint((double)nudPointBLongitude.Value, (double)nudPointBLatitude.Value);
			// Setting DialogResult is what hands OK back to the caller; PointA and PointB are only
			// set on this path and stay unset after Cancel.
			DialogResult = DialogResult.OK;
			Close();
		}

        protected virtual void ml_UpdateControls()
        {
            // Each caption is looked up by numeric id, and the German or English text given is the
            // fallback.
            this.Text = MultiLang.ml.ml_string(1, "AB Linie");
            this.btnCancel.Text = MultiLang.ml.ml_string(7, "Abbrechen");
            this.btnOK.Text = MultiLang.ml.ml_string(6, "OK");
            this.gbxPointA.Text = MultiLang.ml.ml_string(2, "Punkt A");
            this.gbxPointB.Text = MultiLang.ml.ml_string(5, "Punkt B");
            this.lblPointALatitude.Text = MultiLang.ml.ml_string(4, "Latitude (Y)");
            this.lblPointALongitude.Text = MultiLang.ml.ml_string(3, "Longitude (X)");
            this.lblPointBLatitude.Text = MultiLang.ml.ml_string(4, "Latitude (Y)");
            this.lblPointBLongitude.Text = MultiLang.ml.ml_string(3, "Longitude (X)");
        }

		#endregion

		#region Workarounds

		/// <summary>
		/// Handles the Enter event of the nudPointALongitude control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void nudPointALongitude_Enter(object sender, EventArgs e)
		{
			// Selecting the whole text on Enter lets a new value replace the old one when typed.
			nudPointALongitude.Select(0, nudPointALongitude.Text.Length);
			nudPointALongitude.Select();
		}

		/// <summary>
		/// Handles the Enter event of the nudPointALatitude control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void nudPointALatitude_Enter(object sender, EventArgs e)
		{
			nudPointALatitude.Select(0, nudPointALatitude.Text.Length);
			nudPointALatitude.Select();
		}

		/// <summary>
		/// Handles the Enter event of the nudPointBLongitude control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void nudPointBLongitude_Enter(object sender, EventArgs e)
		{
			nudPointBLongitude.Select(0, nudPointBLongitude.Text.Length);
			nudPointBLongitude.Select();
		}

		/// <summary>
		/// Handles the Enter event of the nudPointBLatitude control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void nudPointBLatitude_Enter(object sender, EventArgs e)
		{
			nudPointBLatitude.Select(0, nudPointBLatitude.Text.Length);
			nudPointBLatitude.Select();
		}
		#endregion
	}
}
