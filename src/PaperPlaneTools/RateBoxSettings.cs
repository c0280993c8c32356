/*
 * Holds one option, UseIOSReview, which the constructor sets false.
 */
namespace PaperPlaneTools {

	public class RateBoxSettings {

		public RateBoxSettings(){
			UseIOSReview = false;
		}

		public bool UseIOSReview {
			get;
			set;
		}
	}
}
