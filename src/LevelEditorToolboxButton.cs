using UnityEngine;

public class LevelEditorToolboxButton : MonoBehaviour
{
    public LevelBlockType BlockType;

	// Use this for initialization
	void Start ()
    {
	    
	}

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        // Uses the first LevelEditor found in the scene.
        FindObjectOfType<LevelEditor>().SetCurrentPaintBlock(BlockType);
    }
}
