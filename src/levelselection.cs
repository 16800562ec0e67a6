/*
 * Colours each level button by the selected truck's saved lock state and handles a release on a
 * button. A locked level hides the buttons and asks the store for its products; any other level
 * loads gameplay with that level selected.
 */
using UnityEngine;

public class levelselection : MonoBehaviour {
	public static int selectedLevel;
	public static string levelName;
	public ObserverCollider[] allColliders; // level buttons named level0, level1... under goGUI //
	public GameObject goGUI;
	public Material[] matLevels; // 0 = locked, 1 = open, 2 = cleared //
	public Store objStore;
	private string[] packNames = { "Alvar", "Beadu", "Clancy", "Dustin" };

	void Start () {
		// gameplay's pause and failed popups load this scene with time frozen //
		Time.timeScale = 1;
		levelName = packNames[carselection.selectedCar];
		foreach(var button in allColliders)
		{
			button.TouchUp += processButtonsUp;
		}
		SetLevels();
	}

	/// <summary>
	/// For truck 2 and level3 the key is level3player2locked. On first run level0 is open for every
	/// truck.
	/// </summary>
	string lockState(string levelButton) {
		return CommonFunctions.getGameDictionaryData(levelButton + "player" + carselection.selectedCar + "locked");
	}

	public void SetLevels() {
		foreach(var button in allColliders)
		{
			button.GetComponent<Renderer>().material = matLevels[int.Parse(lockState(button.name))];
		}
	}

	public void processButtonsUp( ObserverTouch source )
	{
		string gObjectName = source.TouchCollider.name;
		if(lockState(gObjectName) == "0") {
			goGUI.SetActive(false);
			objStore.FetchProducts();
		}
		else {
			// "level7" gives 7.
			selectedLevel = int.Parse(gObjectName.Substring("level".Length));
			Application.LoadLevel("gameplay");
		}
	}
}
