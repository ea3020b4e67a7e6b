/*
 * A single shared AdsController is created on first request through SharedObject, which calls
 * Initialize once before handing it out. Its public methods are the ad entry points, which
 * AdsManager.ShowBanner calls into.
 */
using UnityEngine.UI;
using UnityEngine;

public class AdsController {

	/******************** SINGLTONE CONTROLLER START *********************/

	public static AdsController adsController = null;
	/// <summary>
	/// The private constructor means the only way to get an instance is SharedObject.
	/// </summary>
	private AdsController(){

	}

	public static AdsController SharedObject()
	{
		if (adsController == null) {
			adsController = new AdsController ();
			adsController.Initialize ();
		}
		return adsController;
	}
	/******************** SINGLTONE CONTROLLER END *********************/
	public void Initialize(){



	}
	public void ShowSuite(){


	}
	public void ShowInterstital(){





	}

	public void ShowVideo(){




	}
	public void ShowBannerAd(){





	}

}
