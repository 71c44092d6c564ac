/*
 * Places copies of scorePrefab in the same 20 by 20 grid layout as CreareScor, filling each cell
 * toward minScoreDensity and parenting each copy to this object. Unlike CreareScor, a candidate
 * spot within distanceBetweenScores of the player is rejected, and each cell gets at most 100
 * tries, so cells near the player can end up with fewer copies. player must be assigned before
 * Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateSpike : MonoBehaviour
{
    public float respawnTime = 5f;
    public float distanceBetweenScores = 1f;
    public GameObject player;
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

        // Cells are a twentieth of the rectangle's width and height, for example 0.5 wide for a
        // width of 10.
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

            int attempts = 0;
            // attempts++ < 100 counts rejected tries along with accepted ones. For example, a cell
            // lying wholly inside the player radius uses all 100 tries and stays empty.
            while (scoreList.Count < minScoreDensity && attempts++ < 100)
            {
                float x = Random.Range(gridPos.x * gridWidth, (gridPos.x + 1) * gridWidth);
                float y = Random.Range(gridPos.y * gridHeight, (gridPos.y + 1) * gridHeight);
                Vector2 pos = new Vector2(topLeft.x + x, bottomLeft.y + y);

                // The player's position is read at Start, so later movement has no effect. It is
                // converted to a Vector2, dropping z.
                if (Vector2.Distance(pos, player.transform.position) > distanceBetweenScores)
                {
                    GameObject score = Instantiate(scorePrefab, pos, Quaternion.identity);
                    scoreList.Add(score);
                    scores.Add(score);
                    score.transform.parent = transform;
                }
            }
        }
    }

    IEnumerator RespawnScore(GameObject score)
    {
        yield return new WaitForSeconds(respawnTime);

        Vector2 scorePos = score.transform.position;
        // Finds the cell by reversing the placement formula, measured from topLeft.x and
        // bottomLeft.y.
        int gridX = Mathf.FloorToInt((scorePos.x - topLeft.x) / gridWidth);
        int gridY = Mathf.FloorToInt((scorePos.y - bottomLeft.y) / gridHeight);
        Vector2Int gridPos = new Vector2Int(gridX, gridY);

        // The object's position must fall inside the rectangle, otherwise the dictionary indexer
        // throws KeyNotFoundException.
        List<GameObject> scoreList = scoreGrid[gridPos];
        scoreList.Remove(score);

        // The replacement spot is not checked against the player's distance, and only one
        // replacement is placed per call.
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
