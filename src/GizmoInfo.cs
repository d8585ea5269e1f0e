using UnityEngine;

//Hide the info prefab during game start
public class GizmoInfo : MonoBehaviour
{

    MeshRenderer meshRenderer;

    public bool showInEditorPlayMode;

    // Use this for initialization
    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

        // Toggles the renderer each frame so the inspector flag can be changed during play.
        if (showInEditorPlayMode)
        {
            ShowMeshInEditorPlayMode();
        }
        else
        {
            HideMeshInEditorPlayMode();
        }

    }

    void ShowMeshInEditorPlayMode()
    {
        meshRenderer.enabled = true;
    }
    void HideMeshInEditorPlayMode()
    {
        meshRenderer.enabled = false;
    }
}
