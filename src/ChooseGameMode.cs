/*
 * Draws the game mode screen: one toggle for each level in the product's first category, an
 * optional button that opens that level's document, and a description under each. Picking a level
 * sets LevelInfo.current and saves its name in PlayerPrefs, and Awake reads that name back on the
 * next run. If nothing has set the product info yet, Awake loads it first.
 */
using UnityEngine;
using System.Linq;
using System.IO;

public class ChooseGameMode : MonoBehaviour {
	public Rect rect;

	public GUIStyle buttonStyle;
	public GUIStyle buttonStyleDisabled;

    public GUIStyle PDFbuttonStyle;
	public GUIStyle descriptionTextStyle;

    string selected_gamemode {
        get { return PlayerPrefs.GetString("Selected Game Mode"); }
        set { PlayerPrefs.SetString("Selected Game Mode", value); }
    }

    void Awake() {
        if(ProductInfo.current == null) {
            ProductInfo.current = ProductInfo.ReadFromResource("totallyTubular");
        }
        // Restores the mode saved in PlayerPrefs; if no level has that name, the first level
        // becomes the current level.
        LevelInfo.current = ProductInfo.current.categories[0].levels.Lookup(selected_gamemode) ?? ProductInfo.current.categories[0].levels.First();
    }

    public GUIStyle RBCbuttonStyle;
    public Rect RBCOneRect;
    public Rect RBCTwoRect;
    
	void OnGUI() {
		GUILayout.BeginArea(rect);
		foreach(LevelInfo level in ProductInfo.current.categories[0].levels) {
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if(level.document != null
			&& GUILayout.Button(GUIContent.none, PDFbuttonStyle)) {
                // Construct path to document file.
                string basepath = Path.GetDirectoryName(Application.dataPath);
                
                // The path is the folder that holds Application.dataPath, then the product's
                // documentbase, then the level's href.
                string filepath = Path.Combine(Path.Combine(basepath, ProductInfo.current.documentbase), level.document.href);
                Debug.Log("Opening document " + filepath);
                Application.OpenURL(filepath);
			}
			// Toggle stays true while this level is current, so this assignment and the
			// PlayerPrefs write run on every GUI pass, not only on a click.
			if(GUILayout.Toggle(LevelInfo.current == level, level.name.ToUpper(), buttonStyle)) {
				LevelInfo.current = level;
                selected_gamemode = level.name;
			}
			GUILayout.EndHorizontal();
			GUILayout.Label(level.description, descriptionTextStyle);
		}
		GUILayout.EndArea();
	}
}
