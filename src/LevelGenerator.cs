/*
 * Builds a run of random platforms at startup by stamping scaled prefab parts around a moving
 * generator cursor. Start makes 50 platforms, each followed by a random gap. GeneratePlatform
 * builds one platform whose top-left corner is the cursor, then advances the cursor by the
 * platform width, and ShiftCursorRandom adds the gap. Every spawned part is parented to this
 * object and kept in GeneratedPlatformParts.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour
{
    [Header("Platform Parts")]
    [SerializeField] private GameObject Platform_MidPanel;
    [SerializeField] private GameObject Platform_MidPanel_Right;
    [SerializeField] private GameObject Platform_MidPanel_Left;
    [SerializeField] private GameObject Platform_MidPanel_Top;
    [SerializeField] private GameObject Platform_MidPanel_Bottom;

    [SerializeField] private GameObject EdgeDetail_Left;
    [SerializeField] private GameObject EdgeDetail_Mid;
    [SerializeField] private GameObject EdgeDetail_Right;
    [SerializeField] private bool GenerateEdgeDetails = true;

    [Header("Generator")]
    [SerializeField] private Vector3 GenCursorPos = new Vector3(25, 20, 0);
    [Header("Platform sizes")]
    [SerializeField] private Vector2 MaxPlatformSize = new Vector2(8, 20);
    [SerializeField] private Vector2 MinPlatformSize = new Vector2(1, 1);

    [Header("Platform gaps")]
    [SerializeField] private Vector2 MinGap = new Vector2(1, 0);
    /// <summary>
    /// x is the horizontal gap; y is a vertical step whose sign is picked at random.
    /// </summary>
    [SerializeField] private Vector2 MaxGap = new Vector2(3, 2);

    private List<GameObject> GeneratedPlatformParts = new List<GameObject>();

    void Start()
    {
        for(int i = 0; i < 50; ++i)
        {
            GeneratePlatformRandom();
            ShiftCursorRandom();
        }
    }

    void Update()
    {

    }

    private void GeneratePlatform(float width, float height)
    {
        // Each part is moved down by its height. With the cursor at (25, 20), width 4 and height
        // 3, the mid panel, left side and bottom land at y 17, the right side at x 29, and the
        // top, offset up by 1, at y 20.
        GameObject midPanel = GeneratePlatformPart(Platform_MidPanel, GenCursorPos, width, height);
        GameObject left = GeneratePlatformPart(Platform_MidPanel_Left, GenCursorPos, 1, height);
        GameObject right = GeneratePlatformPart(Platform_MidPanel_Right, GenCursorPos + new Vector3(width, 0, 0), 1, height);
        GameObject top = GeneratePlatformPart(Platform_MidPanel_Top, GenCursorPos + new Vector3(0, 1, 0), width, 1);
        GameObject bottom = GeneratePlatformPart(Platform_MidPanel_Bottom, GenCursorPos - new Vector3(0, height - 1, 0), width, 1);

        GeneratedPlatformParts.AddRange(new GameObject[] { midPanel, left, right, top, bottom });

        if(GenerateEdgeDetails)
        {
            // At least two pieces, so there is always a left and a right end; a width of 4.3 gives
            // 5 pieces, each scaled to 0.86 along its local y axis.
            int detailAmount = Mathf.Max(2, Mathf.CeilToInt(width));

            for (int i = 0; i < detailAmount; ++i)     // top edge detail
            {
                GameObject detail = null;

                if (i == 0)
                {
                    detail = GameObject.Instantiate(EdgeDetail_Left, GenCursorPos + new Vector3((float)i / detailAmount * width, 0),
                        Quaternion.Euler(270, 270, 0));
                    detail.transform.localScale = new Vector3(1, width / detailAmount, 1);
                    detail.transform.parent = this.transform;
                }
                else if (i == detailAmount - 1)
                {
                    // Placed at its far edge, which for the last piece is the platform's right
                    // edge.
                    detail = GameObject.Instantiate(EdgeDetail_Right, GenCursorPos + new Vector3((float)(i + 1) / detailAmount * width, 0),
                        Quaternion.Euler(270, 90, 0));
                    detail.transform.localScale = new Vector3(1, width / detailAmount, 1);
                    detail.transform.parent = this.transform;
                }
                else
                {
                    // Middle pieces are turned the same way as the right piece, so they too are
                    // placed at their far edge.
                    detail = GameObject.Instantiate(EdgeDetail_Mid, GenCursorPos + new Vector3((float)(i + 1) / detailAmount * width, 0),
                        Quaternion.Euler(270, 90, 0));
                    detail.transform.localScale = new Vector3(1, width / detailAmount, 1);
                    detail.transform.parent = this.transform;
                }

                if(detail != null)
                {
                    GeneratedPlatformParts.Add(detail);
                }
            }
        }

        // Walks the whole accumulated list, so parts from earlier platforms are visited again on
        // every call; any EditModeSnap found is disabled.
        foreach(GameObject part in GeneratedPlatformParts)
        {
            if(part.GetComponent<EditModeSnap>() != null)
            {
                part.GetComponent<EditModeSnap>().enabled = false;
            }
        }

        // update cursor
        GenCursorPos += new Vector3(width, 0, 0);
    }

    private void GeneratePlatformRandom()
    {
        // Width and height are floats drawn between the min and max sizes, so platforms are
        // generally not whole cells wide.
        GeneratePlatform(Random.Range(MinPlatformSize.x, MaxPlatformSize.x),
            Random.Range(MinPlatformSize.y, MaxPlatformSize.y));
    }

    private GameObject GeneratePlatformPart(GameObject prefab, Vector3 position, float width, float height)
    {
        GameObject clone = GameObject.Instantiate(prefab, position, Quaternion.identity);
        clone.transform.localScale = new Vector3(width, height, 1);
        // The position is moved down by the part's height after scaling, so the part sits below
        // the given point.
        clone.transform.position = position - new Vector3(0, height);
        clone.transform.parent = this.transform;
        return clone;
    }

    private void ShiftCursor(float x, float y)
    {
        GenCursorPos += new Vector3(x, y, 0);
    }

    private void ShiftCursorRandom()
    {
        float randX = Random.Range(MinGap.x, MaxGap.x);
        float randY = Random.Range(MinGap.y, MaxGap.y);
        // Flips the vertical step to negative about half the time, so platforms can step up or
        // down.
        randY = Random.Range(0f, 1f) > .5f ? randY : randY * -1f; // make it possible to go the opposite direction
        GenCursorPos += new Vector3(randX, randY);
    }
}
