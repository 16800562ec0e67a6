using UnityEngine;
using System.Collections.Generic; // for List //

public class controls : MonoBehaviour {
	// for default allignment, GameControl=0 and GameControlSide=0 //
	// GameControlSide: 0 = control right, 1 = control left, GameControl: 0 = all, 1 = pedal, 2 = steering - control //
	// for pedals side is changing, ex: GameControlSide=0, accelerate will be left, break will be right. //

	// ddeclaration for observer pattern //
	public ObserverCollider[] allColliders;  // all collider objects with ObserverCollider scripts attached //
	public ObserverCollider[] popupColliders; // all interactable objects for popup menu // //
	
	// declaration for game controls //
	public bool isTurnLeft, isTurnRight, isAccelerate, isBrake; // value and directions for all controls //
	public static bool isGearFwd = true;
	public Transform trAcc, trBrake, trLeft, trRight, trSteering,trGear; // left,right turn Transform. //
	public Transform trSensitivityBar; // transform of SensitivityBar panel in setting panel. //
	private Transform[] trSensitivity; // transform of SensitivityIdentifier squares in setting panel. //
	public GameObject popupSettings; // settings panel, local transform in Camera GUI //
	SteeringControl objStrControl; // steering controller script object //
	public float steeringSensitivityValue;
	public Material[] arrMats;
	float cntSensitivity;
	bool blnSound;
	Car objCar;
	gameplay objGamePlay;
	public Camera camGUI;
	void Awake(){

		// set defaults //
		if(!PlayerPrefs.HasKey("GameControl")){ // if this is the first time game opened then set the default control side&mode
			// The default layout is 2, steering wheel plus pedals, even though the header comments
			// call 0 the default alignment.
			PlayerPrefs.SetInt("GameControl",2);
		}
		if(!PlayerPrefs.HasKey("GameControlSide")){
			PlayerPrefs.SetInt("GameControlSide",0);
		}
		objStrControl = trSteering.GetComponent<SteeringControl>();
		objCar = SmoothFollow.target.GetComponent<Car>();
		// isGearFwd is static and so survives a scene reload, so each new scene starts it in
		// forward gear again.
		isGearFwd = true;
		// A first run stores 2.5, which lights five squares when the pause panel opens.
		if(!PlayerPrefs.HasKey("SteeringSensitivity")){
			PlayerPrefs.SetFloat("SteeringSensitivity", 2.5f);
		}
		cntSensitivity = PlayerPrefs.GetFloat("SteeringSensitivity");
		steeringSensitivityValue = cntSensitivity;
		checkSound();
		objGamePlay = GameObject.Find("scriptObject").GetComponent<gameplay>();
		// This rereads the same key already read above, and nothing in between writes it, so the
		// value does not change.
		cntSensitivity = PlayerPrefs.GetFloat("SteeringSensitivity");
	}
	// subscribe colliders to event listeners in observer method. //
	void Start () {
		foreach(ObserverCollider objControl in allColliders){
			objControl.TouchDown+=new ObserverColliderTouchEventHandler(processButtonsDown);
			objControl.TouchUp+=new ObserverColliderTouchEventHandler(processButtonsUp);
		}
		foreach(ObserverCollider objControl in popupColliders){
			objControl.TouchDown+=new ObserverColliderTouchEventHandler(popupButtonsDown);
			objControl.TouchUp+=new ObserverColliderTouchEventHandler(popupButtonsUp);
		}
		setControls(); // set all control objects to desired positions. //
	}
	
	// this controls will sit in all devices and listen down & up events // // sets controller boolean values accordingly. //
	void Update(){
		if(Input.GetKeyDown(KeyCode.UpArrow)){
			// The rigidbody is released only when it is in exactly the FreezePositionZ state, so
			// any other combination of constraints is left as it is.
			if(objCar.transform.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePositionZ){
				objCar.transform.GetComponent<Rigidbody>().constraints=RigidbodyConstraints.None;
			}
			isAccelerate=true;
			isBrake=false;
		}
		else if(Input.GetKeyUp(KeyCode.UpArrow)){
			isAccelerate=false;
			// Releasing accelerate or brake also zeroes motorInput, so the car does not keep the
			// last drive force after the key is let go.
			objCar.motorInput=0;
		}
		else if(Input.GetKeyDown(KeyCode.DownArrow)){
			if(objCar.transform.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePositionZ){
				objCar.transform.GetComponent<Rigidbody>().constraints=RigidbodyConstraints.None;
			}
			isBrake=true;
			isAccelerate=false;
		}
		else if(Input.GetKeyUp(KeyCode.DownArrow)){
			isBrake=false;
			objCar.motorInput=0;
		}
	}
	// popup buttons listener methods // // using different color frames instead of transparant textures. cos transparant textures unnecessarily consumes memory //
	public void popupButtonsDown(ObserverTouch source){
		string name = source.TouchCollider.name;
		GameObject go = source.TouchCollider.gameObject;
		objGamePlay.auButton.Play();
		if(name =="btnContinue"){
			setNavButton(go,"down");
			scaleAnim(go,  new Vector3(2,0.6f,1) ,0); // set small with large size x, by default full screen width/15
		}
		else if(name =="btnRestart"){
			setNavButton(go,"down");
			scaleAnim(go,  new Vector3(2,0.6f,1) ,0); // set small with large size x, by default full screen width/15
		}
		else if(name =="btnHome"){
			setNavButton(go,"down");
			scaleAnim(go,  new Vector3(2,0.6f,1) ,0); // set small with large size x, by default full screen width/15
		}
		else if(name =="btnLevels"){
			setNavButton(go,"down");
			scaleAnim(go, new Vector3(2,0.6f,1), 0);
		}
		else if(name =="btnControl0"){
			
			scaleAnim(go, new Vector3(2,0.6f,1), 0);
		}
		else if(name =="btnControl1"){
			
			scaleAnim(go, new Vector3(2,0.6f,1), 0);
		}
		else if(name =="btnControl2"){
			
			scaleAnim(go, new Vector3(2,0.6f,1), 0);
		}
		else if(name =="btnSide0"){
			
			scaleAnim(go, new Vector3(1.85f,1.1f,1), 0);
		}
		else if(name =="btnSide1"){
			
			scaleAnim(go, new Vector3(1.85f,1.1f,1), 0);
		}
		else if(name =="btnsensitivityplus"){
			
			scaleAnim(go, new Vector3(.5f,.5f,1),0);
		}
		else if(name =="btnsensitivityminus"){
			
			scaleAnim(go, new Vector3(.5f,.5f,1),0);
		}
		else if(name =="btnSound"){
			
			scaleAnim(go, new Vector3(2,0.6f,1),0);
		}
		
		
	}
	public void popupButtonsUp(ObserverTouch source){
		string name = source.TouchCollider.name;
		GameObject go = source.TouchCollider.gameObject;
		
		if(name =="btnContinue"){
			setNavButton(go,"up");
			scaleAnim(go,  new Vector3(2.28f,0.66f,1) ,0); // set small with large size x, by default full screen width/15
		
			EnableColliders(true,allColliders);
			popupSettings.SetActive(false);
			// Resuming reverses the pause steps: colliders, panel, timeScale, sound if it is
			// enabled, stopwatch, then the flag.
			Time.timeScale=1;
			if(PlayerPrefs.GetInt("GameSound")==1){
				objGamePlay.AllSoundOn();
			}
			objGamePlay.stopWatch.Start();
			gameplay.isPaused = false;
		}
		else if(name =="btnRestart"){
			setNavButton(go,"up");
			scaleAnim(go,  new Vector3(2.28f,0.66f,1) ,0); // set small with large size x, by default full screen width/15
			Application.LoadLevel("gameplay");
		}
		else if(name =="btnHome"){
			setNavButton(go,"up");
			scaleAnim(go,  new Vector3(2.28f,0.66f,1) ,0); // set small with large size x, by default full screen width/15
			Application.LoadLevel("menu");
		}
		else if(name == "btnLevels"){
			setNavButton(go,"up");
			scaleAnim(go, new Vector3(2.28f,0.66f,1), 0);
			Application.LoadLevel("levelselection");
		}
		
		else if(name =="btnControl0"){
			
			scaleAnim(go, new Vector3(2.28f,0.66f,1), 0);
			PlayerPrefs.SetInt("GameControl",0);
			setControls();
		}
		else if(name =="btnControl1"){
			
			scaleAnim(go, new Vector3(2.28f,0.66f,1), 0);
			PlayerPrefs.SetInt("GameControl",1);
			setControls();
		}
		else if(name =="btnControl2"){
			
			scaleAnim(go, new Vector3(2.28f,0.66f,1), 0);
			PlayerPrefs.SetInt("GameControl",2);
			setControls();
		}
		else if(name =="btnSide0"){
			
			scaleAnim(go, new Vector3(2,1.17f,1), 0);
			PlayerPrefs.SetInt("GameControlSide",0);
			setControls();
		}
		else if(name =="btnSide1"){
			
			scaleAnim(go, new Vector3(2,1.17f,1), 0);
			PlayerPrefs.SetInt("GameControlSide",1);
			setControls();
		}
		else if(name =="btnsensitivityplus"){
			
			scaleAnim(go, new Vector3(.6f,.6f,1),0);
			trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>();
			Debug.Log("cntSensitivity: "+cntSensitivity+"length: "+trSensitivity.Length);
			// Each half-step of sensitivity is one square, and index 0 is the bar itself, so value
			// v lights squares 1..2v. At 2.5 the next square is index 6; the step is refused once
			// that index reaches the child count.
			if((cntSensitivity*2)+1<trSensitivity.Length){
				setOrangeColor(trSensitivity[(int)(cntSensitivity*2)+1].gameObject);
				cntSensitivity+=0.5f;
				PlayerPrefs.SetFloat("SteeringSensitivity",this.cntSensitivity);
			}
			steeringSensitivityValue = cntSensitivity;
		}
		else if(name =="btnsensitivityminus"){
			
			scaleAnim(go, new Vector3(.6f,.6f,1),0);
			trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>();
			if(cntSensitivity>0){
				// Minus clears the highest lit square, index 2v. At 0.5 that is square 1, and the
				// floor of 0 stops the index from reaching the bar itself.
				setWhiteColor(trSensitivity[(int)(cntSensitivity*2)].gameObject); // trSensitivity[0] is the parent object which is trSensitivityBar itself. //
				cntSensitivity-=0.5f;
				PlayerPrefs.SetFloat("SteeringSensitivity",this.cntSensitivity);
			}
			steeringSensitivityValue = cntSensitivity;
		}
		else if(name =="btnSound"){
			
			scaleAnim(go, new Vector3(2.28f,0.66f,1),0);
			if(blnSound){
				popupSettings.transform.FindChild("btnSound").GetComponent<Renderer>().material = arrMats[1];
				blnSound = false;
				// AudioListener.volume mutes all audio globally, and this choice is stored so the
				// next session keeps it.
				AudioListener.volume=0;
				PlayerPrefs.SetInt("GameSound",0);
			}
			else{
				AudioListener.volume=1;
				blnSound = true;
				popupSettings.transform.FindChild("btnSound").GetComponent<Renderer>().material = arrMats[0];
				PlayerPrefs.SetInt("GameSound",1);
			}
		}
		
	}
	// this methods is called on touch down objects //
	public void processButtonsDown(ObserverTouch source){
		string name = source.TouchCollider.name;
		GameObject go = source.TouchCollider.gameObject;
		Transform tr = source.TouchCollider.transform;
		// Driving input is ignored while paused or stopped, so the button scale and the flags
		// freeze until play resumes.
		if(gameplay.isGameStopped || gameplay.isPaused){return;}
		
		if(name =="btnLeft"){
			scaleAnim(go,  new Vector3(.9f, .9f, 1) ,1);
			isTurnLeft = true;
			isTurnRight = false;
			Debug.Log("isTurnLeft: "+isTurnLeft);
		}
		else if(name =="btnRight"){
			scaleAnim(go,  new Vector3(.9f, .9f, 1),1);
			isTurnRight = true;
			isTurnLeft = false;
			Debug.Log("isTurnRight: "+isTurnRight);
		}
		else if(name =="btnAccelerate"){
			scaleAnim(go,  new Vector3(tr.localScale.x, .9f, tr.localScale.z),3);
			// Only the accelerate button releases a position freeze on the car, and brake leaves
			// it in place.
			if(objCar.transform.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePositionX || objCar.transform.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePositionZ){
				objCar.transform.GetComponent<Rigidbody>().constraints=RigidbodyConstraints.None;
			}
			isAccelerate = true;
			isBrake = false;
		}
		else if(name =="btnBrake"){
			scaleAnim(go,  new Vector3(tr.localScale.x, .6f, tr.localScale.z),3);
			isBrake = true;
			isAccelerate = false;
		}
	}
	public void processButtonsUp(ObserverTouch source){
		string name = source.TouchCollider.name;
		GameObject go = source.TouchCollider.gameObject;
		Transform tr = source.TouchCollider.transform;
		// btnPause is also checked after this return, so a second pause tap while already paused
		// does nothing.
		if(gameplay.isGameStopped || gameplay.isPaused){return;}
		
		if(name=="btnLeft"){
			scaleAnim(go,  new Vector3(1,1,1),1);
			isTurnLeft = false;
		}
		else if (name=="btnRight"){
			scaleAnim(go,  new Vector3(1,1,1),1);
			isTurnRight = false;
		}
		else if(name=="btnAccelerate"){
			scaleAnim(go,  new Vector3(tr.localScale.x, 1.2f, tr.localScale.z),3); // slightly scale up
			isAccelerate = false;
			objCar.motorInput=0;
		}
		else if(name=="btnBrake"){
			scaleAnim(go,  new Vector3(tr.localScale.x, .8f, tr.localScale.z),3); // slightly scale up
			isBrake = false;
		}
		else if(name=="btnPause"){
			objGamePlay.auButton.Play();
			gameplay.isPaused = true;
			// The driving colliders are disabled so the touches on the panel can't steer the car.
			// Continue is the only path that enables them again.
			EnableColliders(false,allColliders); // inactive other control buttons
			popupSettings.SetActive(true); // all concerned ui components in popupSettings gameobect
			objCar.motorInput=0;
			// The inactive flag is passed because the panel may have just been activated, and the
			// square indexes must match the plus and minus handlers. Squares are only painted
			// orange here, never cleared.
			trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>(true);
			// Value 2.5 lights squares 1 through 5, one per 0.5 step.
			for(int i=1; i<=cntSensitivity*2; i++){
				setOrangeColor(trSensitivity[i].gameObject); // trSensitivity[0] is the parent object which is trSensitivityBar itself. //
			}
			steeringSensitivityValue = cntSensitivity;
			// timeScale 0 stops physics and scaled time, so button animations on the panel need
			// real time to play.
			Time.timeScale = 0;
			Debug.Log("0:: - "+PlayerPrefs.GetInt("GameSound"));
			if(PlayerPrefs.GetInt("GameSound")==1){
				objGamePlay.AllSoundOFF();
			}
			// The stopwatch is stopped on pause and restarted on continue so that pause time is
			// not counted.
			objGamePlay.stopWatch.Stop();
		}
		else if(name=="btnGearBox"){ // change gear box fwd-backwd
			objGamePlay.auButton.Play();
			// Each release of the gear button flips between forward and reverse, and the button
			// material then shows the new state.
			if(isGearFwd){
				isGearFwd = false;
			}
			else{
				isGearFwd = true;
			}
			setButtonMaterials("gear");
		}
		
	}
	
	// scaling button animation //
	void scaleAnim(GameObject scaleObject, Vector3 scaleSize, float scaleTime){
		iTween.ScaleTo(scaleObject, scaleSize, scaleTime);
	}
	void setOrangeColor(GameObject go){
		// arrMats indexes used here: 0 and 1 sound and control buttons, 2 to 5 side buttons, 6 and
		// 7 gear, 8 and 9 sensitivity squares, 10 and 11 nav up and down.
		go.GetComponent<Renderer>().material = arrMats[8];// orange material
	}
	void setWhiteColor(GameObject go){
		go.GetComponent<Renderer>().material = arrMats[9];// white material
	}
	void setButtonMaterials(string type){
		if(type=="button"){
			for(int i=0; i<3; i++){
				popupSettings.transform.FindChild("btnControl"+i).GetComponent<Renderer>().material=arrMats[1];
			}
			// This relies on GameControl being 0 to 2, because any other value finds no child and
			// this line fails.
			popupSettings.transform.FindChild("btnControl"+PlayerPrefs.GetInt("GameControl")).GetComponent<Renderer>().material=arrMats[0]; // 0 = orange faded, 1 = orange vibrant
			if(PlayerPrefs.GetInt("GameControlSide")==0){
				popupSettings.transform.FindChild("btnSide0").GetComponent<Renderer>().material=arrMats[2];
				popupSettings.transform.FindChild("btnSide1").GetComponent<Renderer>().material=arrMats[5];
			}
			else{
				popupSettings.transform.FindChild("btnSide0").GetComponent<Renderer>().material=arrMats[3];
				popupSettings.transform.FindChild("btnSide1").GetComponent<Renderer>().material=arrMats[4];
			}
		}
		else if(type=="gear"){
			if(isGearFwd){
				transform.FindChild("btnGearBox").GetComponent<Renderer>().material=arrMats[6];
			}
			else{
				transform.FindChild("btnGearBox").GetComponent<Renderer>().material=arrMats[7];
			}
		}
	}
	void setNavButton(GameObject goObj, string downup ){
		if(downup=="down"){
			goObj.GetComponent<Renderer>().material = arrMats[11];
		}
		else if(downup =="up"){
			goObj.GetComponent<Renderer>().material = arrMats[10];
		}
	}
	
	// set control buttons `side... order to this //
	void setControls(){
		// for default allignment, GameControl=0 and GameControlSide=0 //
		// GameControlSide: 0 = control right, 1 = control left, //
		// GameControl: 0 = all, 1 = pedal, 2 = steering - control //
		// for pedals side is changing, ex: GameControlSide=0, accelerate will be left, break will be right. //
		Debug.Log(PlayerPrefs.GetInt("GameControlSide")+" : control side");
		// Any side value other than 0 falls through to the left layout.
		if(PlayerPrefs.GetInt("GameControlSide")==0){ // control right
			trGear.localPosition = new Vector3(3.26f,.7f,-5);
			if(PlayerPrefs.GetInt("GameControl")==0){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(true);
				trRight.gameObject.SetActive(true);
				trSteering.gameObject.SetActive(false);
				trAcc.localPosition=new Vector3(3.3f ,-1.1f,-5);
				trBrake.localPosition=new Vector3(2 ,-1.1f,-5);
				trLeft.localPosition = new Vector3(-3.3f,-1.1f,-5);
				trRight.localPosition = new Vector3(-2,-1.1f,-5);
			}
			else if(PlayerPrefs.GetInt("GameControl")==1){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(false);
				trRight.gameObject.SetActive(false);
				trSteering.gameObject.SetActive(false);
				trAcc.localPosition=new Vector3(3.0f ,-1.1f,-5);
				trBrake.localPosition=new Vector3(-3.0f ,-1.1f,-5);
			}
			else if(PlayerPrefs.GetInt("GameControl")==2){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(false);
				trRight.gameObject.SetActive(false);
				trSteering.gameObject.SetActive(true);
				trAcc.localPosition=new Vector3(3.3f ,-1.1f,-5);
				trBrake.localPosition=new Vector3(2 ,-1.1f,-5);
				trSteering.localPosition = new Vector3(-2.5f,-1.1f,-5);
				// InitializeSteering runs here and again below, so with control right it is called
				// twice on a single change.
				objStrControl.InitializeSteering(); // everytime control window is set, reset accelerometer value. //
			}
		}
		else{ // control left
			trGear.localPosition = new Vector3(-3.26f,.7f,-5);
			if(PlayerPrefs.GetInt("GameControl")==0){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(true);
				trRight.gameObject.SetActive(true);
				trSteering.gameObject.SetActive(false);
				trAcc.localPosition=new Vector3(-2 ,-1.1f,-5);
				// On the left side the pedal order is mirrored, with brake on the outside at -3.3
				// and accelerate inside at -2.
				trBrake.localPosition=new Vector3(-3.3f ,-1.1f,-5);
				trLeft.localPosition = new Vector3(2f,-1.1f,-5);
				trRight.localPosition = new Vector3(3.3f,-1.1f,-5);
			}
			else if(PlayerPrefs.GetInt("GameControl")==1){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(false);
				trRight.gameObject.SetActive(false);
				trSteering.gameObject.SetActive(false);
				trAcc.localPosition=new Vector3(-3.0f ,-1.1f,-5);
				trBrake.localPosition=new Vector3(3.0f ,-1.1f,-5);
			}
			else if(PlayerPrefs.GetInt("GameControl")==2){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(false);
				trRight.gameObject.SetActive(false);
				trSteering.gameObject.SetActive(true);
				trAcc.localPosition=new Vector3(-2 ,-1.1f,-5);
				trBrake.localPosition=new Vector3(-3.3f ,-1.1f,-5);
				trSteering.localPosition = new Vector3(2.5f,-1.1f,-5);
			} 
		}
		// reposition the active controls //
		if(PlayerPrefs.GetInt("GameControl")==0){
			trLeft.GetComponent<AutomaticPositioning>().SetPos();
			trRight.GetComponent<AutomaticPositioning>().SetPos();
			trAcc.GetComponent<AutomaticPositioning>().SetPos();
			trBrake.GetComponent<AutomaticPositioning>().SetPos();
		}
		else if(PlayerPrefs.GetInt("GameControl")==1){
			trAcc.GetComponent<AutomaticPositioning>().SetPos();
			trBrake.GetComponent<AutomaticPositioning>().SetPos();
		}
		else if(PlayerPrefs.GetInt("GameControl")==2){
			trSteering.GetComponent<AutomaticPositioning>().SetPos();
			trAcc.GetComponent<AutomaticPositioning>().SetPos();
			trBrake.GetComponent<AutomaticPositioning>().SetPos();
			objStrControl.InitializeSteering(); // everytime control window is set, reset accelerometer value. //
		}
		trGear.GetComponent<AutomaticPositioning>().SetPos();// relocate and resize and reflow the components for responsiveness //
		setButtonMaterials("button");
	}
 
	// method to toogle colliders of all controller objects //
	public void EnableColliders(bool isEnable , ObserverCollider[] allColliders){
		foreach(ObserverCollider toggleCollider in allColliders){
			toggleCollider.GetComponent<Collider>().enabled = isEnable;
		}
	}
	/// <summary>
	/// The sound state is read from GameSound, and a missing key gives 0, so sound shows as off
	/// until it is set.
	/// </summary>
	void checkSound(){
		blnSound = PlayerPrefs.GetInt("GameSound")==1;
		if(blnSound){
			popupSettings.transform.FindChild("btnSound").GetComponent<Renderer>().material = arrMats[0];
		}
		else{
			popupSettings.transform.FindChild("btnSound").GetComponent<Renderer>().material = arrMats[1];
		}
	}
}
