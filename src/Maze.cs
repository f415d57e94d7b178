/*
 * Builds a grid maze when the object wakes, spawns walls, seals, exits and emitters as children,
 * and converts between grid cells and world positions. Create merges a second generated grid into
 * the first, carves open blocks and edge exits, and only then turns each cell into a wall or a
 * seal, so all carving must finish before that last loop. The grid is centred on the object: index
 * length/2 maps to local zero, and MazeToVector3, Vector3ToMaze and GetDestination all rely on
 * that mapping.
 */
using System.CodeDom.Compiler;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using Unity.AI.Navigation;

public class Maze : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake before Create runs, so the most recently woken Maze is the one other code
    /// reaches.
    /// </summary>
    public static Maze instance;


    /// <summary>
    /// Indexed [x, y]; true cells get a seal and false cells get a wall in Create. It stays empty
    /// until Create runs.
    /// </summary>
    public bool[,] maze = new bool[0, 0];
    public Vector2 size = new Vector2(41, 41);
    [SerializeField]
    float mazeBlend = 20;
    public float cellSize = 2;

    [SerializeField] GameObject wall_prf;
    [SerializeField] GameObject wall1_prf;
    [SerializeField] GameObject seal_prf;
    [SerializeField] GameObject finish_prf;
    [SerializeField] GameObject emmiter_prf;

    void Awake()
    {
        instance = this;
        Create();
    }

    public void Create()
    {
        // The two grids are generated separately, and the blend can only turn cells true, never
        // false.
        maze = new MazeGenerator().GenerateMaze((int)size.x, (int)size.y, false);
        var blend = new MazeGenerator().GenerateMaze((int)size.x, (int)size.y, false);
        for (int x = 0; x < maze.GetLength(0); x++)
        {
            for (int y = 0; y < maze.GetLength(1); y++)
            {
                if (blend[x, y] && @global.Chance(mazeBlend))
                {
                    maze[x, y] = true;
                }
            }
        }

        Vector2 point;

        //Размещения проходов
        int count = @global.R(2, 5);
        for (int i = 0; i < count; i++)
        {
            // Integer division then doubling makes each coordinate even, so a value of 7 becomes
            // 6.
            point = new Vector2(@global.R(2, maze.GetLength(0) - 5) / 2 * 2, @global.R(2, maze.GetLength(1) - 5) / 2 * 2);
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    // Sets the 3x3 block around the point true, giving an open chamber with an
                    // emitter at its centre.
                    maze[(int)point.x - x, (int)point.y - y] = true;
                }
            }

            GameObject emmiter = Instantiate(emmiter_prf, transform);
            emmiter.transform.localPosition = new Vector3(cellSize * ((int)point.x - maze.GetLength(0) / 2), 0.1f, cellSize * ((int)point.y - maze.GetLength(1) / 2));
        }
        {
            // For a 41-cell side this gives (20, 20), and the 5x5 block spans indices 18 to 22,
            // which maps to local zero.
            point = new Vector2(maze.GetLength(0) / 2, maze.GetLength(1) / 2);
            for (int x = -2; x <= 2; x++)
            {
                for (int y = -2; y <= 2; y++)
                {
                    maze[(int)point.x - x, (int)point.y - y] = true;
                }
            }

            GameObject emmiter = Instantiate(emmiter_prf, transform);
            emmiter.transform.localPosition = new Vector3(0, 0.1f, 0);
        }




        // SpawnWall and SpawnSeal read the captured point, so they only place correctly after the
        // spawn loop has set it to a local position.
        void SpawnWall() { GameObject wall; if(@global.Chance(10)) { wall = Instantiate(wall1_prf, transform); } else { wall = Instantiate(wall_prf, transform); }  wall.transform.localPosition = new Vector3(point.x, 0, point.y);  wall.transform.localScale = cellSize * Vector3.one; }
        // A seal is placed at height 8 only when the @global.R(4) result is positive; otherwise
        // the open cell gets nothing.
        void SpawnSeal() { var height = @global.R(4); if (0 < height) { GameObject wall = Instantiate(seal_prf, transform); wall.transform.localPosition = new Vector3(point.x, 8, point.y); wall.transform.localScale = new Vector3(cellSize, height, cellSize); } }
        // Sets the cell true first, so the spawn loop gives that edge cell a seal instead of a
        // wall.
        void SpawnFinish(int x, int y) { maze[x, y] = true; var finish = Instantiate(finish_prf, transform); finish.transform.localPosition = new Vector3(cellSize * (x - maze.GetLength(0) / 2), 0, cellSize * (y - maze.GetLength(1) / 2)); finish.transform.localScale = cellSize * Vector3.one; }



        //Создание финиша
        SpawnFinish(0, @global.R(maze.GetLength(1) / 2) * 2 + 1);
        // Each exit sits on an edge (index 0 or length - 1) at an odd index: for a 41-cell side,
        // length/2 is 20, so an @global.R result of 7 gives 15.
        SpawnFinish(@global.R(maze.GetLength(0) / 2) * 2 + 1, 0);
        SpawnFinish(@global.R(maze.GetLength(0) / 2) * 2 + 1, maze.GetLength(1) - 1);
        SpawnFinish(maze.GetLength(0) - 1, @global.R(maze.GetLength(1) / 2) * 2 + 1);


        //спавн
        for (int x = 0; x < maze.GetLength(0); x++)
        {
            for (int y = 0; y < maze.GetLength(1); y++)
            {
                // Here point holds a local position, not grid indices: x = 25 with cellSize 2 and
                // length 41 gives 2 * (25 - 20) = 10.
                point = new Vector2(cellSize * (x - maze.GetLength(0) / 2), cellSize * (y - maze.GetLength(1) / 2));
                if (maze[x, y])
                {
                    SpawnSeal();
                }
                else
                {
                    SpawnWall();
                }
            }
        }
    }


    /// <summary>
    /// Adds the object's world position to the centred offset, so cell (25, 20) becomes
    /// transform.position plus (10, 0, 0) with cellSize 2.
    /// </summary>
    public Vector3 MazeToVector3(int x, int y)
    {
        return transform.position + new Vector3(cellSize * (x - maze.GetLength(0) / 2), 0, cellSize * (y - maze.GetLength(1) / 2));
    }

    public (int, int) Vector3ToMaze(Vector3 pos)
    {
        var mazePos = pos;
        mazePos -= transform.position;
        // Inverts MazeToVector3: a world offset of 10 gives 10 / 2 + 20 = 25 before rounding to
        // the nearest cell.
        mazePos = mazePos / cellSize + new Vector3(maze.GetLength(0) / 2, 0, maze.GetLength(1) / 2);

        return (Mathf.RoundToInt(mazePos.x), Mathf.RoundToInt(mazePos.z));
    }

    public Vector3? GetDestination(Vector3 pos)
    {
        for (int i = 0; i < 5; i++)
        {
            var m1 = Vector3ToMaze(pos);
            // Offsets are multiplied by 2, so candidates keep the parity of the current cell.
            int x = m1.Item1 + 2 * @global.R(-2, 3);
            int y = m1.Item2 + 2 * @global.R(-2, 3);
            // Tries up to five cells and returns the first one inside the grid and set to true, or
            // null if all five fail.
            if (0 <= x && maze.GetLength(0) > x && 0 <= y && maze.GetLength(1) > y && maze[x, y])
            {
                return MazeToVector3(x, y);
            }
        }

        return null;
    }
}
