/*
 * Installs itself as the active DevExpress BarLocalizer, so the customization dialog is built from
 * a BarCustomizationControl. All strings still come from the localizer that was active before.
 */
using DevExpress.XtraBars.Localization;
 
using DevExpress.XtraBars.Customization;
 

namespace JallaRel.DbTools.App {
	public class CustomBarLocalizer : BarLocalizer {
		static CustomBarLocalizer localizer = null;

		public static BarCustomizationControl BarCustomization {
			get {
				if (localizer == null){
					init();
				}
				return localizer.barCustomization;
			}
			set {
				localizer.barCustomization = value;
				if (value == null){
					clear();
				}
			}
		}

		/// <summary>
		/// Saves the current BarLocalizer.Active before replacing it, and clear puts it back.
		/// </summary>
		static void init() {
			localizer = new CustomBarLocalizer();
			localizer.barCustomization = new BarCustomizationControl();
			localizer.instance = BarLocalizer.Active;
			BarLocalizer.Active = localizer;
		}


		static void clear() {
			BarLocalizer.Active = localizer.instance;
			localizer = null;
		}


		BarCustomizationControl barCustomization = null;

		BarLocalizer instance = null;

		/// <summary>
		/// Delegates every string to the saved localizer.
		/// </summary>
		public override string GetLocalizedString(BarString id) {
			return instance.GetLocalizedString(id);
		}

		protected override CustomizationControl CreateCustomizationControl() {
			return CustomBarLocalizer.BarCustomization;
		}
	}
}
