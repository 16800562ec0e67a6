/*
 * Loads the in-app store and sells an unlock of every level for the selected car. FetchProducts
 * opens a message popup, and the popup's open tween then calls GoForProductsLoad, which registers
 * the product IDs and connects billing. Setup-finished requests product details, and
 * details-finished swaps in the store popup showing the price; each of these two handlers detaches
 * itself. Touch releases drive purchase, back and done, and a successful purchase rewrites the
 * car's level lock flags. carselection.selectedCar indexes both productIdentifiers and the loaded
 * product list.
 */
using UnityEngine;

public class Store : MonoBehaviour {
	private static string base64PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	/// <summary>
	/// Order matters: PurchaseProduct takes the entry at carselection.selectedCar, so entry 0
	/// belongs to car 0, entry 1 to car 1, and so on.
	/// </summary>
	private string[] productIdentifiers={
		"truckerhero.unlockalvar",
		"truckerhero.unlockbeadu",
		"truckerhero.unlockclancy",
		"truckerhero.unlockdustin",
	};
	
	public ObserverCollider[] allColliders;
	
	public GameObject popupStore;
	public GameObject popupStoreMessage;

	public GameObject btnStoreMessageDone;
	public GameObject btnStorePurchase;
	public GameObject btnStoreRestore;
	public TextMesh tmStoreMsg;
	private bool isSuccess;
	public AudioSource auButton;
	private levelselection objLevelSelection;
	
	public Material matBtnNormal;
	public Material matBtnSel;
	private bool isPurchsed;
	private float popupCloseTime = 0.15f;
	private float popupOpenTime = 0.15f;
	

	// Use this for initialization
	void Awake () {
		isSuccess=false;
		// Requires a GameObject named camGUI with a levelselection component; its goGUI is shown
		// again when a popup closes, and SetLevels is called after an unlock.
		objLevelSelection=GameObject.Find("camGUI").GetComponent<levelselection>();
	}
	
	// Use this for initialization
	void Start () {
		// Iterate through our observer colliders array
		foreach( var button in allColliders)
		{
			button.TouchDown += processButtonsDown;
			button.TouchUp += processButtonsUp;
		}
	}

	public void FetchProducts () {
		Debug.Log (CommonFunctions.CheckForInternetConnection ());
		// Offline, Done stays visible so the message can be dismissed. Online, Done is hidden and
		// the load starts only when the open tween completes, through the GoForProductsLoad
		// callback.
		if (CommonFunctions.CheckForInternetConnection ()) {
			isSuccess=false;
			openPopup(popupStoreMessage,"GoForProductsLoad");
			btnStoreMessageDone.SetActive(false);
			tmStoreMsg.text="Please wait...\nLoading Store";
		}
		else {
			openPopup(popupStoreMessage);
			btnStoreMessageDone.SetActive(true);
			tmStoreMsg.text="INTERNET CONNECTION\nIS NOT AVAILABLE\nTRY AFTER SOME TIME";
		}
	}
	
	public void processButtonsDown( ObserverTouch source )
	{
	}

	public void processButtonsUp( ObserverTouch source )
	{
		// Buttons are told apart only by the collider's GameObject name, so renaming one in the
		// scene stops its handling.
		string gObjectName = source.TouchCollider.name;		
		auButton.Play ();
		Debug.Log(gObjectName);
		if(gObjectName=="btnPurchase") {
			if (isPurchsed) {
				showHidePopup(popupStore,"openPopup",popupStoreMessage);
				btnStoreMessageDone.SetActive(true);
				tmStoreMsg.text="Congratulations!\nproduct has been\npurchased successfully";
				unlockProductsData();
			}
			else {
				PurchaseProduct(productIdentifiers[carselection.selectedCar]);
			}
		}
		if(gObjectName=="btnStoreBack") {
				closPopup(popupStore);
				objLevelSelection.goGUI.SetActive(true);
		}
		if(gObjectName=="btnStoreMessageDone") {
				closPopup(popupStoreMessage);
				objLevelSelection.goGUI.SetActive(true);	
		}
	}	
	
	/// <summary>
	/// Runs as the oncomplete of closPopup, so the popup is deactivated only after it has shrunk.
	/// </summary>
	void doAnim(GameObject obj){
		obj.SetActive(false);
	}

	void PurchaseProduct(string product) {
		isSuccess=false;
		// Done is hidden so the wait message cannot be dismissed while the purchase is pending;
		// OnProductPurchased shows it again.
		showHidePopup(popupStore,"openPopup",popupStoreMessage);
		btnStoreMessageDone.SetActive(false);
		tmStoreMsg.text="Please wait...\nIn the process of \npurchase product";
		AndroidInAppPurchaseManager.Instance.Purchase (product);	
	}
	
	
	/// <summary>
	/// Runs as the oncomplete of the message popup's open tween. Products are added to the client
	/// before LoadStore, and LoadStore's setup result arrives in OnBillingConnected.
	/// </summary>
	void GoForProductsLoad(){
		for(int i=0;i<productIdentifiers.Length;i++){
			AndroidInAppPurchaseManager.Client.AddProduct (productIdentifiers[i]);
		}
		//listen purchase event
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		//listen all consume action
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		
		//connect store
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.Instance.LoadStore(base64PublicKey);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	#region Animation
	/// <summary>
	/// The popup being opened is activated at once while the other one shrinks to local y 0 over
	/// popupCloseTime. Then funname is called by name on this GameObject with the opened popup as
	/// argument; with "openPopup" that is the one-argument overload, which grows it to y 1. The
	/// shrunk popup is left active.
	/// </summary>
	void showHidePopup(GameObject goclosepopup,string funname,GameObject goopenpopup){
		goopenpopup.SetActive(true);
		iTween.ScaleTo(goclosepopup,iTween.Hash("y",0.0f,"time",popupCloseTime,"easetype",iTween.EaseType.linear,"islocal",true, "oncomplete", funname,"oncompleteparams",goopenpopup,"oncompletetarget", this.gameObject));
	}
	
	void openPopup(GameObject gopopup){
		gopopup.SetActive(true);
		iTween.ScaleTo(gopopup,iTween.Hash("y",1.0f,"time",popupOpenTime,"easetype",iTween.EaseType.linear,"islocal",true));
	}
	void openPopup(GameObject gopopup,string funname){
		gopopup.SetActive(true);
		iTween.ScaleTo(gopopup,iTween.Hash("y",1.0f,"time",popupOpenTime,"easetype",iTween.EaseType.linear,"islocal",true,"oncomplete",funname, "oncompletetarget", this.gameObject));
	}
	void openPopup(GameObject gopopup,string funname,string agrstring){
		gopopup.SetActive(true);
		iTween.ScaleTo(gopopup,iTween.Hash("y",1.0f,"time",popupOpenTime,"easetype",iTween.EaseType.linear,"islocal",true,"oncomplete",funname,"oncompleteparams",agrstring, "oncompletetarget", this.gameObject));
	}
	/// <summary>
	/// Shrinks to y 0, then doAnim deactivates it; the overload below runs funname instead and
	/// leaves the object active.
	/// </summary>
	void closPopup(GameObject gopopup){
		iTween.ScaleTo(gopopup,iTween.Hash("y",0.0f,"time",popupCloseTime,"easetype",iTween.EaseType.linear,"islocal",true,"oncomplete","doAnim","oncompleteparams",gopopup, "oncompletetarget", this.gameObject));
	}
	void closPopup(GameObject gopopup,string funname){
		iTween.ScaleTo(gopopup,iTween.Hash("y",0.0f,"time",popupCloseTime,"easetype",iTween.EaseType.linear,"islocal",true,"oncomplete",funname, "oncompletetarget", this.gameObject));
	}
	#endregion Animation
	
	#region EventManager
	void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
	}
	
	void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
	}
	private void OnProductPurchased(BillingResult result) {
		if(result.isSuccess) {
			showHidePopup(popupStore,"openPopup",popupStoreMessage);
			OnProcessingPurchasedProduct(result.purchase);
			btnStoreMessageDone.SetActive(true);
			tmStoreMsg.text="Congratulations!\nlevel has been\nunlocked successfully";
			unlockProductsData();
		} else {
			btnStoreMessageDone.SetActive(true);
			tmStoreMsg.text="Oops!\n Purchase failed";
		}	
		Debug.Log(" " + result.response.ToString() + " " +  result.message);
		Debug.Log(result.purchase.OriginalJson);
	}
	
	private void OnProductConsumed(BillingResult result) {
		if(result.isSuccess) {			
			OnProcessingConsumeProduct (result.purchase);
		} else {
		}
		
		Debug.Log("Cousume Responce: " + result.response.ToString() + " " +  result.message);
	}
	
	
	private void OnBillingConnected(BillingResult result) {
		// Detaches first so a later billing setup does not call it again; on success the retrieve
		// handler is attached right after details are requested.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;		
		if (result.isSuccess) {
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails ();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		} else {
			btnStoreMessageDone.SetActive(true);
			tmStoreMsg.text="Oops!\n Purchase has been cancelled";
		}	
	}
	#endregion EventManager
	
	#region Inventory Event Handlers
	//once the products are loaded it triger action event, wish you can catch and retrive products information
	private void OnRetrieveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		if (result.isSuccess) {
			Debug.Log("Loaded products names");
			if(AndroidInAppPurchaseManager.Client.Inventory.Products.Count > 0) {
				showHidePopup(popupStoreMessage,"openPopup",popupStore);
				// The price shown is that of the product at index carselection.selectedCar; for
				// example, with selectedCar 1 it is the second loaded product's LocalizedPrice.
				popupStore.transform.FindChild("title").GetComponent<TextMesh>().text=
					"Unlock All\nLevels of "+levelselection.levelName+"\nFor "+AndroidInAppPurchaseManager.Client.Inventory.Products[carselection.selectedCar].LocalizedPrice;
			}
			else {
				btnStoreMessageDone.SetActive(true);
				tmStoreMsg.text="Products are not\navailable for purchase\nTry later";
			}
		} else {
			isSuccess=false;
			btnStoreMessageDone.SetActive(true);
			tmStoreMsg.text="Oops!\n Purchase failed";
		}		
		
		Debug.Log("Connection Responce: " + result.response.ToString() + " " +  result.message);
	}
	
	/// <summary>
	/// For levels 0 to totalLevels-1, each flag of the selected car whose stored value is "0"
	/// becomes "1", and other values are left unchanged. With selectedCar 2 and totalLevels 3, it
	/// checks level0player2locked, level1player2locked and level2player2locked.
	/// </summary>
	public void unlockProductsData () {
		for (int i=0; i<CommonFunctions.totalLevels; i++) {
			if (CommonFunctions.getGameDictionaryData("level"+i+"player"+carselection.selectedCar+"locked")=="0") {
				CommonFunctions.changeGameDictionary("level"+i+"player"+carselection.selectedCar+"locked","1");
			}
		}
		objLevelSelection.SetLevels();
	}
	#endregion Inventory Event Handlers
}
