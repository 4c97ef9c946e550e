// Stand-in for the rate prompt plug-in (PaperPlaneTools RateBox): no prompt is drawn, Show only logs it.
using UnityEngine;

namespace PaperPlaneTools
{
	public class RateBox
	{
		static RateBox instance;

		/// <summary>The store page GoToRateUrl opens.</summary>
		public string rateUrl = "https://store.example/app";

		/// <summary>Made on first use.</summary>
		public static RateBox Instance
		{
			get
			{
				if (instance == null) instance = new RateBox();
				return instance;
			}
		}

		public void Show()
		{
			Debug.Log("RateBox: the rate prompt is shown.");
		}

		public void GoToRateUrl()
		{
			Application.OpenURL(rateUrl);
		}
	}
}
