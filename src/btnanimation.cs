/*
 * Loops two alternating scale animations for as long as the objects stay active. After a 1.5 s
 * delay goTmCash shrinks horizontally, and doScale2 then grows goSignCash to y 0.8 and later
 * shrinks it. That shrink's completion calls doScale1, which grows goTmCash to x 0.2 and shrinks
 * it again before calling doScale2.
 */
using UnityEngine;

public class btnanimation : MonoBehaviour {
	public GameObject goTmCash;
	public GameObject goSignCash;
	// Use this for initialization
	void Start () {
		iTween.ScaleTo(goTmCash,iTween.Hash("x",0,"time",0.5,"easetype",iTween.EaseType.linear,"islocal",true, "oncomplete", "doScale2","oncompletetarget",this.gameObject,"delay",1.5f));
	}
	// Update is called once per frame
	void Update () {
		// Each object needs an iTween component, which is disabled here whenever the object is
		// inactive.
		if(!goSignCash.activeSelf)
			goSignCash.GetComponent<iTween>().enabled=false;
		if(!goTmCash.activeSelf)
			goTmCash.GetComponent<iTween>().enabled=false;
	}
	
	void doScale1(){
		// The grow starts at once and lasts 1 s; the shrink waits 1.5 s, then takes 0.5 s before
		// handing off.
		iTween.ScaleTo(goSignCash,iTween.Hash("y",0,"time",0.5,"easetype",iTween.EaseType.linear,"islocal",true));iTween.ScaleTo(goTmCash,iTween.Hash("x",0.2f,"time",1.0,"easetype",iTween.EaseType.linear,"islocal",true));		iTween.ScaleTo(goTmCash,iTween.Hash("x",0,"time",0.5,"easetype",iTween.EaseType.linear,"islocal",true, "oncomplete", "doScale2","oncompletetarget",this.gameObject,"delay",1.5f));
	}
	void doScale2(){
		iTween.ScaleTo(goTmCash,iTween.Hash("x",0,"time",0.5,"easetype",iTween.EaseType.linear,"islocal",true));iTween.ScaleTo(goSignCash,iTween.Hash("y",0.8f,"time",1.0,"easetype",iTween.EaseType.linear,"islocal",true));		iTween.ScaleTo(goSignCash,iTween.Hash("y",0,"time",0.5,"easetype",iTween.EaseType.linear,"islocal",true, "oncomplete", "doScale1","oncompletetarget",this.gameObject,"delay",1.5f));
	}
	
}
