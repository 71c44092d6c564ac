/*
 * Places copies of scorePrefab over a rectangle divided into a 20 by 20 grid. At start each cell
 * is filled to minScoreDensity copies, and each copy is parented to this object. The rectangle
 * runs from topLeft.x to topRight.x and from bottomLeft.y to topLeft.y. scoreGrid lists the copies
 * in each cell and scores holds all of them. RespawnScore finds a copy's cell from its position
 * and tops that cell up after respawnTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreareScor : MonoBehaviour
{
    public float respawnTime = 5f;
    public float distanceBetweenScores = 1f;
    public GameObject scorePrefab;
    public Vector2 topLeft;
    public Vector2 topRight;
    public Vector2 bottomLeft;
    public Vector2 bottomRight;
    public int minScoreDensity = 5;
    public int maxScoreDensity = 10;

    private List<GameObject> scores = new List<GameObject>();
    private Dictionary<Vector2Int, List<GameObject>> scoreGrid = new Dictionary<Vector2Int, List<GameObject>>();
    private float gridWidth;
    private float gridHeight;
    private int numGridColumns;
    private int numGridRows;

    void Start()
    {
        float tileWidth = topRight.x - topLeft.x;
        float tileHeight = topLeft.y - bottomLeft.y;

        // Each cell is a twentieth of the span, for example width 10 gives cells 0.5 wide, and
        // dividing the span by that size gives 20 columns.
        gridWidth = tileWidth / 20f;
        gridHeight = tileHeight / 20f;

        numGridColumns = Mathf.FloorToInt(tileWidth / gridWidth);
        numGridRows = Mathf.FloorToInt(tileHeight / gridHeight);

        for (int x = 0; x < numGridColumns; x++)
        {
            for (int y = 0; y < numGridRows; y++)
            {
                Vector2Int gridPos = new Vector2Int(x, y);
                scoreGrid.Add(gridPos, new List<GameObject>());
            }
        }

        SpawnScores();
    }

    void SpawnScores()
    {
        foreach (KeyValuePair<Vector2Int, List<GameObject>> entry in scoreGrid)
        {
            Vector2Int gridPos = entry.Key;
            List<GameObject> scoreList = entry.Value;

            int desiredDensity = Random.Range(minScoreDensity, maxScoreDensity + 1);

            // Every cell ends with exactly minScoreDensity copies, so the total is 400 ×
            // minScoreDensity, which is 2000 with the default of 5.
            while (scoreList.Count < minScoreDensity)
            {
                float x = Random.Range(gridPos.x * gridWidth, (gridPos.x + 1) * gridWidth);
                float y = Random.Range(gridPos.y * gridHeight, (gridPos.y + 1) * gridHeight);
                // Offsets are measured from topLeft.x and bottomLeft.y, so row 0 is the bottom
                // row.
                Vector2 pos = new Vector2(topLeft.x + x, bottomLeft.y + y);

                GameObject score = Instantiate(scorePrefab, pos, Quaternion.identity);
                scoreList.Add(score);
                scores.Add(score);
                score.transform.parent = transform;
            }
        }
    }

    IEnumerator RespawnScore(GameObject score)
    {
        yield return new WaitForSeconds(respawnTime);

        Vector2 scorePos = score.transform.position;
        // Reverses the placement formula. Example: x 3.2 with topLeft.x 0 and cells 0.5 wide gives
        // FloorToInt(6.4), which is column 6.
        int gridX = Mathf.FloorToInt((scorePos.x - topLeft.x) / gridWidth);
        int gridY = Mathf.FloorToInt((scorePos.y - bottomLeft.y) / gridHeight);
        Vector2Int gridPos = new Vector2Int(gridX, gridY);

        // The object must still be inside the rectangle. A cell outside it has no key, and the
        // dictionary indexer then throws KeyNotFoundException.
        List<GameObject> scoreList = scoreGrid[gridPos];
        scoreList.Remove(score);

        // Each call adds at most one replacement, and only when the removal has left the cell
        // below the minimum.
        if (scoreList.Count < minScoreDensity)
        {
            float x = Random.Range(gridPos.x * gridWidth, (gridPos.x + 1) * gridWidth);
            float y = Random.Range(gridPos.y * gridHeight, (gridPos.y + 1) * gridHeight);
            Vector2 pos = new Vector2(topLeft.x + x, bottomLeft.y + y);

            GameObject newScore = Instantiate(scorePrefab, pos, Quaternion.identity);
            scoreList.Add(newScore);
            scores.Add(newScore);
            newScore.transform.parent = transform;
        }
    }
}
