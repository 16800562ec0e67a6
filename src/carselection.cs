/*
 * Car selection screen: the camera slides along z between cameraposition entries. counter tracks
 * the car shown, and the static selectedCar mirrors it for other screens such as the store. The
 * choice is read from the PlayerPrefs key selectedcar at start and written back only on Go. Back
 * and Go show a loading popup and, after its tween, load the menu or levelselection scene, while
 * isLoading ignores further releases.
 */
using UnityEngine;

public class carselection : MonoBehaviour {
	public ObserverCollider[] allColliders;
	public float[] cameraposition;
	public static int selectedCar;
	Camera camGUI;
	public Transform trBtnNext;
	public Transform trBtnPrev;
	public Transform trBtnBack;
	public Transform trBtnGo;
	
	public GameObject popupLoading;
	
	bool isLoading;
	AudioSource auButton;
	
	public int counter;
	public string[] moregameslink;
	void Awake(){
		isLoading=false;
	}
	// Use this for initialization
	void Start () {
		auButton=GameObject.Find("sndButtonClick").GetComponent<AudioSource>();
		foreach( var button in allColliders)
		{
			button.TouchDown += processButtonsDown;
			button.TouchUp += processButtonsUp;
		}
		if(PlayerPrefs.HasKey("selectedcar")){
			selectedCar=PlayerPrefs.GetInt("selectedcar");
			counter=selectedCar;
		}
		else{
			counter=selectedCar=0;
			PlayerPrefs.SetInt("selectedcar",0);
		}
		transform.position=new Vector3(transform.position.x,transform.position.y,cameraposition[counter]);
		camGUI=GameObject.Find("camGUI").GetComponent<Camera>();
		// An exact 1.5 aspect (3:2) and 1.7 up to 2.0 (16:9 is about 1.78) get their own button
		// layouts; any other aspect keeps the scene positions.
		if(camGUI.aspect==1.5f) {
			trBtnPrev.position=new Vector3(-15.0f,0.0f,-2.0f);
			trBtnNext.position=new Vector3(15.0f,0.0f,-2.0f);
			trBtnBack.position=new Vector3(-15.0f,9.0f,-2.0f);
			trBtnGo.position=new Vector3(15.0f,9.05f,-2.0f);
		}
		else if(camGUI.aspect>=1.7f && camGUI.aspect<2.0f) {
			trBtnPrev.position=new Vector3(-17.5f,0.0f,-2.0f);
			trBtnNext.position=new Vector3(17.5f,0.0f,-2.0f);
			trBtnBack.position=new Vector3(-17.5f,9.0f,-2.0f);
			trBtnGo.position=new Vector3(17.5f,9.0f,-2.0f);
		}
		setNextPrevBtns();
	}
	
	void setNextPrevBtns() {
		if(counter==0){
			trBtnPrev.gameObject.SetActive(false);
			trBtnNext.gameObject.SetActive(true);
		}
		else if(counter==CommonFunctions.totalPlayerTrucks-1) {
			trBtnPrev.gameObject.SetActive(true);
			trBtnNext.gameObject.SetActive(false);
		}
		else {
			trBtnPrev.gameObject.SetActive(true);
			trBtnNext.gameObject.SetActive(true);
		}
	}
	// Update is called once per frame
	void Update () {
		
	}
	
	public void processButtonsDown( ObserverTouch source )
	{
		string gtagName=source.TouchCollider.tag;
		if(gtagName=="tagmoregames"){
			// The collider's name must be a plain integer, used as the index into moregameslink.
			int counter=int.Parse(source.TouchCollider.name);
			Application.OpenURL(moregameslink[counter]);				
		}
		if(isLoading)
			return;
	}
	
	public void processButtonsUp( ObserverTouch source )
	{
		string gObjectName = source.TouchCollider.name;
		if(isLoading)
			return;
		auButton.Play ();
		if(gObjectName=="btnBack") {
			isLoading=true;
			popupLoading.SetActive(true);
			// The callback is sent to the main camera's GameObject, so the scene loads only if a
			// component there defines showMenu or levelSelection, as this class does;
			// ignoretimescale keeps the tween running when time is paused.
			iTween.ScaleTo(popupLoading,iTween.Hash("y",1,"time",0.15f,"easetype",iTween.EaseType.linear,"ignoretimescale",true,"oncomplete","showMenu","oncompletetarget",Camera.main.gameObject));
		}
		if(gObjectName=="btnGo") {
			selectedCar=counter;
			isLoading=true;
			PlayerPrefs.SetInt("selectedcar",selectedCar);
			popupLoading.SetActive(true);
			iTween.ScaleTo(popupLoading,iTween.Hash("y",1,"time",0.15f,"easetype",iTween.EaseType.linear,"ignoretimescale",true,"oncomplete","levelSelection","oncompletetarget",Camera.main.gameObject));
		}
		if(gObjectName=="btnPrevCar") {
			if(counter>0 ){
				counter--;					
				// selectedCar follows each step at once, but PlayerPrefs keeps the old choice
				// until Go.
				iTween.MoveTo(Camera.main.gameObject,iTween.Hash("z",cameraposition[counter],"time",0.6f,"easetype", iTween.EaseType.easeOutBack));
				selectedCar=counter;
				setNextPrevBtns();
			}
		}
		if(gObjectName=="btnNextCar") {
			if(counter<cameraposition.Length-1){
				counter++;					
			iTween.MoveTo(Camera.main.gameObject,iTween.Hash("z",cameraposition[counter],"time",0.6f,"easetype", iTween.EaseType.easeOutBack));
				selectedCar=counter;
				setNextPrevBtns();
			}
		}
	}
	void showMenu() {
		Application.LoadLevel("menu");
	}
	void levelSelection() {
		Application.LoadLevel("levelselection");
	}
}
