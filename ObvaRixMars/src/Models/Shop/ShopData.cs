/*
 * Observable shop state. Each setter raises a property change only for a different reference.
 */
namespace ObvaRix.Mars.Models.Shop {
	using System.Collections.Generic;

	public class ShopData : BaseNotifyPropertyChanged {
		private IEnumerable<ShopElementIdentificator> items;

		public IEnumerable<ShopElementIdentificator> Items {
			get { return items; }
			set {
				// Comparison is by reference, so reassigning the same array after editing it
				// raises nothing.
				if (value == items) return;
				items = value;
				OnPropertyChanged();
			}
		}

		private Offer[] offers;

		public Offer[] Offers {
			get { return offers; }
			set {
				if (value == offers) return;
				offers = value;
				OnPropertyChanged();
			}
		}
	}
}
