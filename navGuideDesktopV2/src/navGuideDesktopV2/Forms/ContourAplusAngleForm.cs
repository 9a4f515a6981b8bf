using Peltator.Api.Math;
using System;
using System.Linq;
using System.Windows.Forms;

namespace navGuideDesktopV2.Forms
{
	public partial class ContourAplusAngleForm : Form
	{
		public GeoPoint Point { get; private set; }
		public double AngularDegree { get; private set; }

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ContourAplusAngleForm"/> class.
		/// </summary>
		public ContourAplusAngleForm()
		{
			InitializeComponent();
			this.ml_UpdateControls();
		}

		#endregion

		#region EventHandlers

		private void ContourAplusAngleForm_Load(object sender, EventArgs e)
		{
			nudPointALatitude.KeyPress += (object s, KeyPressEventArgs ea) => { CheckValue(ea); };
			nudPointALongitude.KeyPress += (object s, KeyPressEventArgs ea) => { CheckValue(ea); };
			nudAngularDegree.KeyPress += (object s, KeyPressEventArgs ea) => { CheckValue(ea); };
		}

		/// <summary>
		/// Either ',' or '.' becomes the culture's decimal separator, as in ContourABLineForm.
		/// </summary>
		private void CheckValue(KeyPressEventArgs e)
		{
			if ((e.KeyChar == ',') || (e.KeyChar == '.'))
			{
				e.KeyChar = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray().First();
			}
		}

		/// <summary>
		/// Point and AngularDegree are set only on OK; the angle runs clockwise from north.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			Point = new GeoPoint((double)nudPointALongitude.Value, (double)nudPointALatitude.Value);
			AngularDegree = (double)nudAngularDegree.Value;
			DialogResult = DialogResult.OK;
			Close();
		}

		protected virtual void ml_UpdateControls()
		{
			this.Text = MultiLang.ml.ml_string(8, "A+ Winkel");
			this.btnCancel.Text = MultiLang.ml.ml_string(7, "Abbrechen");
			this.btnOK.Text = MultiLang.ml.ml_string(6, "OK");
			this.gbxPointA.Text = MultiLang.ml.ml_string(2, "Punkt A");
			this.lblPointALatitude.Text = MultiLang.ml.ml_string(4, "Latitude (Y)");
			this.lblPointALongitude.Text = MultiLang.ml.ml_string(3, "Longitude (X)");
		}

		#endregion
	}
}
