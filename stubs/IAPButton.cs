// Billing stand-in for UnityEngine.Purchasing.IAPButton: a click of its button asks the store, and the store
// always answers unpaid (onPurchaseFailed). Only a test's own call of onPurchaseComplete stands for a paid answer.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing {
	public class IAPButton : MonoBehaviour {
		public UnityEvent onPurchaseComplete = new UnityEvent();
		public UnityEvent onPurchaseFailed = new UnityEvent();

		void Start() {
			GetComponent<Button>().onClick.AddListener(purchase);
		}

		void purchase() {
			Debug.Log("store: not paid");
			onPurchaseFailed.Invoke();
		}
	}
}
