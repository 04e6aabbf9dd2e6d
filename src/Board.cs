using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The grid of blocks: width columns, rows counted up from row 0 above the defeat line (row -1).
/// Rows at visibleRows and above wait over the board and come down turn by turn.
/// </summary>
public class Board : MonoBehaviour
{
    public static Board Instance;

    public float tileSize = 0.8f;

    public int width = 7;

    public int visibleRows = 9;

    // The row of a level's last line when the level starts.
    public int firstRow = 5;

    public List<Block> blocks = new List<Block>();

    private void Awake()
    {
        Instance = this;
    }

    public Vector2 GetTilePosition(int x, int y)
    {
        return new Vector2((x - (width - 1) / 2f) * tileSize, y * tileSize);
    }

    /// <summary>
    /// Lays out a level: one line a row, top row first, cells "0", "id" or "id:count".
    /// </summary>
    public void Setup(string[] rows)
    {
        Clear();
        for (int r = 0; r < rows.Length; r++)
        {
            string[] cells = rows[r].Trim().Split(' ');
            for (int x = 0; x < cells.Length; x++)
            {
                string[] cell = cells[x].Split(':');
                int id = int.Parse(cell[0]);
                if (id != 0)
                {
                    AddBlock(id, x, firstRow + rows.Length - 1 - r, cell.Length > 1 ? int.Parse(cell[1]) : 1);
                }
            }
        }
    }

    public Block AddBlock(int id, int x, int y, int count)
    {
        GameObject go = SimplePool.Spawn("Block" + id, transform.position, Quaternion.identity);
        go.transform.SetParent(transform);
        go.transform.localPosition = GetTilePosition(x, y);
        go.transform.localRotation = Quaternion.identity;
        Block block = go.GetComponent<Block>();
        block.Setup(x, y, count);
        blocks.Add(block);
        return block;
    }

    /// <summary>
    /// Adds laser power-ups (ids 18 to 20) on random empty cells of the visible board.
    /// </summary>
    public void AddRays(int count)
    {
        List<Vector2> empty = new List<Vector2>();
        for (int y = 0; y < visibleRows; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (!blocks.Exists(b => b.x == x && b.y == y))
                {
                    empty.Add(new Vector2(x, y));
                }
            }
        }
        for (int i = 0; i < count && empty.Count > 0; i++)
        {
            int k = Random.Range(0, empty.Count);
            AddBlock(Random.Range(18, 21), (int)empty[k].x, (int)empty[k].y, 1);
            empty.RemoveAt(k);
        }
    }

    public static bool IsNormal(Block block)
    {
        return block.id >= 1 && block.id <= 10;
    }

    /// <summary>
    /// Whether a numbered block (ids 1 to 10) is still standing.
    /// </summary>
    public bool HasNormalBlock()
    {
        return blocks.Exists(b => IsNormal(b) && b.GetCount() > 0);
    }

    /// <summary>
    /// Damages every block the rule picks that is still on the board when its turn comes.
    /// </summary>
    public void Explode(System.Predicate<Block> hit, int power)
    {
        foreach (Block block in blocks.FindAll(hit))
        {
            if (blocks.Contains(block))
            {
                block.TakeDamage(power);
            }
        }
    }

    public void ExplodeH(int y, int power)
    {
        Explode(b => b.y == y, power);
    }

    public void ExplodeV(int x, int power)
    {
        Explode(b => b.x == x, power);
    }

    public void ExplodeVH(int x, int y, int power)
    {
        Explode(b => b.x == x || b.y == y, power);
    }

    public void ExplodeSquare(int x, int y, int power)
    {
        Explode(b => Mathf.Abs(b.x - x) <= 1 && Mathf.Abs(b.y - y) <= 1, power);
    }

    public void DestroyBlock(Block block)
    {
        blocks.Remove(block);
        LeanTween.cancel(block.gameObject);
        SimplePool.Despawn(block.gameObject);
    }

    /// <summary>
    /// At the end of a turn the power-ups that a ball touched leave the board.
    /// </summary>
    public void RemoveContacted()
    {
        foreach (Block block in blocks.FindAll(b => b.contacted))
        {
            block.DestroyEffect();
            DestroyBlock(block);
        }
    }

    /// <summary>
    /// Moves every block down (up for a negative count); power-ups that leave the board go.
    /// Returns whether a numbered block reached the defeat line.
    /// </summary>
    public bool ScrollDown(int numTile)
    {
        foreach (Block block in blocks.ToArray())
        {
            block.ScrollDown(numTile);
            if (block.y < 0 && !IsNormal(block))
            {
                DestroyBlock(block);
            }
        }
        return blocks.Exists(b => b.y < 0);
    }

    public void Clear()
    {
        foreach (Block block in blocks.ToArray())
        {
            DestroyBlock(block);
        }
    }
}
