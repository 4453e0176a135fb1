/*
 * Builds a relief out of tiles 64 wide and 54 high from a list of grid cells, both in the editor
 * and at runtime. In edit mode, clicks toggle cells in reliefSquareList and Update draws a guide
 * grid. Whenever the list differs from a copy taken at the last build, every child is destroyed
 * and rebuilt. Each occupied cell gets a prefab chosen from its left, right and lower neighbours,
 * and middle tiles pair a/b variants based on the tile to their left.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ReliefSquare
{
    public int x;
    public int y;
}

[ExecuteInEditMode]
public class Relief : MonoBehaviour
{
    private const int TILE_SIZE_X = 64;
    private const int TILE_SIZE_Y = 54;

    public List<ReliefSquare> reliefSquareList;

    public GameObject reliefPrefab1a;
    public GameObject reliefPrefab1b;
    public GameObject reliefPrefab2a;
    public GameObject reliefPrefab2b;
    public GameObject reliefPrefab3a;
    public GameObject reliefPrefab3b;
    public GameObject reliefPrefabCorner;
    public GameObject reliefPrefabSingle;
    public GameObject reliefPrefabBox;
    public GameObject reliefPrefabEdge;
    public GameObject reliefPrefabPlatform1a;
    public GameObject reliefPrefabPlatform1b;
    public GameObject reliefPrefabPlatform2a;
    public GameObject reliefPrefabPlatform2b;
    public GameObject reliefPrefabPlatform3a;
    public GameObject reliefPrefabPlatform3b;

    public bool inEditMode;

    List<ReliefSquare> oldSquareList = new List<ReliefSquare>();

    void Update()
    {
        // Depth is pinned to 0.1 on every update, whatever value the inspector holds.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0.1f);

        if (inEditMode && Application.isPlaying)
        {
            // Play mode never keeps edit mode, so this frame skips the rebuild check and the grid.
            inEditMode = false;
            return;
        }

        if(ListHasChanged())
        {
            RebuildPatterns();
        }

        if (inEditMode)
        {
            //HORIZONTAL
            for (int i = -20; i < 21; i++)
            {
                // These are lines at constant x for tile columns -20 to 20, each reaching ten rows
                // up from the object's origin.
                Debug.DrawLine(new Vector3(i * TILE_SIZE_X + transform.position.x, transform.position.y, 0), new Vector3(i * TILE_SIZE_X + transform.position.x, 10 * TILE_SIZE_Y + transform.position.y, 0), Color.white);
            }
            //VERTICAL
            for (int i = 0; i < 11; i++)
            {
                Debug.DrawLine(new Vector3(-20 * TILE_SIZE_X + transform.position.x, i * TILE_SIZE_Y+ transform.position.y, 0), new Vector3(20 * TILE_SIZE_X + transform.position.x, i * TILE_SIZE_Y + transform.position.y, 0), Color.white);
            }
        }
    }

    void OnGUI()
    {
        if (inEditMode)
        {
            Event e = Event.current;
            
            if (e.isMouse && e.type == EventType.MouseDown)
            {
                Vector2 pos = e.mousePosition;
                // GUI mouse coordinates count down from the top of the screen, so y is flipped
                // before it is converted to world space.
                Vector3 gamePos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, Screen.height - pos.y));
                Vector3 localPos = gamePos - transform.position;
                int tileX = (int)(localPos.x / TILE_SIZE_X);
                int tileY = (int)(localPos.y / TILE_SIZE_Y);

                // The int cast truncates toward zero, so a local x of -30 gives 0 and is moved to
                // column -1, while 150 gives column 2.
                if (localPos.x < 0)
                    tileX--;

                // Clicks below the object's origin are ignored, so rows are never negative.
                if (localPos.y < 0)
                    return;

                ToggleTile(tileX, tileY);
            }
        }
    }

    void ToggleTile(int tileX, int tileY)
    {
        // Only the first matching square is removed, and a new square is added only when none
        // matches.
        for (int i = 0; i < reliefSquareList.Count; i++)
        {
            ReliefSquare square = reliefSquareList[i];
            if (square.x == tileX && square.y == tileY)
            {
                reliefSquareList.Remove(square);
                return;

            }
        }

        ReliefSquare newSquare = new ReliefSquare();
        newSquare.x = tileX;
        newSquare.y = tileY;
        reliefSquareList.Add(newSquare);
    }

    bool ListHasChanged()
    {
        if (reliefSquareList.Count != oldSquareList.Count)
            return true;

        for (int i = 0; i < reliefSquareList.Count; i++)
        {
            // The comparison goes field by field against the copy, so a square edited in place in
            // the inspector counts as a change, and so does a reordering.
            if (reliefSquareList[i].x != oldSquareList[i].x)
                return true;
            if (reliefSquareList[i].y != oldSquareList[i].y)
                return true;
        }

        return false;
    }

    void RebuildPatterns() 
	{
        List<Transform> toDelete = new List<Transform>();

        // Children are collected before any is destroyed so that the transform is not changed
        // while it is being walked. DestroyImmediate is used because this also runs in edit mode.
        foreach (Transform child in transform)
        {
            toDelete.Add(child);
        }

        foreach (Transform child in toDelete)
        {
            DestroyImmediate(child.gameObject);
        }

        int xMin = int.MaxValue;
        int yMin = int.MaxValue;
        int xMax = int.MinValue;
        int yMax = int.MinValue;

        foreach (ReliefSquare square in reliefSquareList)
        {
            if (square.x < xMin)
                xMin = square.x;
            if (square.x > xMax)
                xMax = square.x;

            if (square.y < yMin)
                yMin = square.y;
            if (square.y > yMax)
                yMax = square.y;
        }

        // The map covers only the bounding box of the squares, and the minimums are subtracted so
        // that indices start at 0. With an empty list the extents keep their initial values and
        // the size wraps to 2 by 2 under unchecked arithmetic, so no tiles are placed.
        int[,] map = new int[xMax - xMin + 1, yMax - yMin + 1];

        foreach (ReliefSquare square in reliefSquareList)
        {
            map[square.x - xMin, square.y - yMin] = 1;
        }

		// This holds the prefab placed in the previous cell of the row so that an a/b pair can
		// continue, and a gap resets it.
		GameObject leftPattern = null;
        for (int y = 0; y < yMax - yMin + 1; y++)
        {
            for (int x = 0; x < xMax - xMin + 1; x++)
            {
                if (map[x, y] == 1)
                {
                    // The bottom map row counts as supported only when it lies on grid row 0, and
                    // higher rows check the cell underneath.
                    leftPattern = AddTile(x + xMin, y + yMin, x > 0 && map[x - 1, y] == 1, x < xMax - xMin && map[x + 1, y] == 1, (y == 0 && yMin == 0) || (y > 0 && map[x, y - 1] == 1), leftPattern);
                } else {
					leftPattern = null;
				}
            }
        }

        // The copy duplicates each square instead of its reference, so later edits to the list's
        // squares are caught by ListHasChanged.
        oldSquareList = new List<ReliefSquare>(reliefSquareList.Count);

        for (int i = 0; i < reliefSquareList.Count; i++)
        {
            ReliefSquare s = new ReliefSquare();
            s.x = reliefSquareList[i].x;
            s.y = reliefSquareList[i].y;
            oldSquareList.Add(s);
        }
    }

	/// <summary>
	/// Chooses a prefab from the three neighbour flags and instantiates it as a child at the cell's
	/// local position.
	/// </summary>
	GameObject AddTile(int x, int y, bool hasTileOnLeft, bool hasTileOnRight, bool hasTileOnBottom, GameObject leftPattern) {
        GameObject pattern = reliefPrefab1a;
        float scaleX = 1;
        float offsetX = 0;

        // With no left neighbour, a lone tile is a box when nothing is below it and a single when
        // something is, and the left end of a run is an edge or a corner.
        if (!hasTileOnLeft) {

            if (!hasTileOnRight)
            {
                if (!hasTileOnBottom)
                {
                    pattern = reliefPrefabBox;
                }
                else
                {
                    pattern = reliefPrefabSingle;
                }
            }
            else
            {
                if (!hasTileOnBottom)
                {
                    pattern = reliefPrefabEdge;
                }
                else
                {
                    pattern = reliefPrefabCorner;
                    // The tile is mirrored by a negative x scale and shifted one tile width to the
                    // right to offset the flip.
                    scaleX = -1;
                    offsetX = TILE_SIZE_X;
                }
            }
        }
        else
        {
            if (!hasTileOnRight)
            {
                if (!hasTileOnBottom)
                {
                    pattern = reliefPrefabEdge;
                    scaleX = -1;
                    offsetX = TILE_SIZE_X;
                }
                else
                {
                    pattern = reliefPrefabCorner;
                }
            }
            else
            {
                if (!hasTileOnBottom)
                {
					// For middle tiles, an "a" variant of either family on the left is followed by
					// its matching "b", so a run reads a, b and then a fresh pick.
					if(leftPattern == reliefPrefabPlatform1a || leftPattern == reliefPrefab1a){
						pattern = reliefPrefabPlatform1b;
					} else if (leftPattern == reliefPrefabPlatform2a || leftPattern == reliefPrefab2a){
						pattern = reliefPrefabPlatform2b;
					} else if (leftPattern == reliefPrefabPlatform3a || leftPattern == reliefPrefab3a){
						pattern = reliefPrefabPlatform3b;
					} else {
						// Seeding with x*719+y makes the pick depend only on the cell, so cell
						// (2,1) always uses seed 1439 and the relief does not reshuffle on a
						// rebuild.
						System.Random r = new System.Random(x * 719 + y);
		                int i = r.Next(3);
		                switch (i)
		                {
		                    case 0:
		                        pattern = reliefPrefabPlatform1a;
		                        break;
		                    case 1:
		                        pattern = reliefPrefabPlatform2a;
		                        break;
		                    case 2:
		                        pattern = reliefPrefabPlatform3a;
		                        break;
		                }
					}
					
                }
                else
                {
					if(leftPattern == reliefPrefabPlatform1a || leftPattern == reliefPrefab1a){
						pattern = reliefPrefab1b;
					} else if (leftPattern == reliefPrefabPlatform2a || leftPattern == reliefPrefab2a){
						pattern = reliefPrefab2b;
					} else if (leftPattern == reliefPrefabPlatform3a || leftPattern == reliefPrefab3a){
						pattern = reliefPrefab3b;
					} else {
						System.Random r = new System.Random(x * 719 + y);
		                int i = r.Next(3);
		                switch (i)
		                {
		                    case 0:
		                        pattern = reliefPrefab1a;
		                        break;
		                    case 1:
		                        pattern = reliefPrefab2a;
		                        break;
		                    case 2:
		                        pattern = reliefPrefab3a;
		                        break;
		                }
					}
				}
            }
		}

        GameObject tile = (GameObject)Object.Instantiate(pattern);
        tile.transform.parent = transform;
        tile.transform.localPosition = new Vector3(TILE_SIZE_X * x + offsetX, TILE_SIZE_Y * y, 0);

        tile.transform.localScale = new Vector3(scaleX, 1, 1);
		
		// The prefab is returned instead of the instance because the caller's neighbour
		// comparisons are made against prefab references.
		return pattern;
	}
}
