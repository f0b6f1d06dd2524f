/*
 * Builds a maze grid in which 1 marks a carved path cell and 0 a wall, by carving one random,
 * self-avoiding line from a random column of row height - 1. Each recursive step tries a random
 * remaining direction and keeps it only if checkbounds accepts the target; otherwise it drops that
 * direction and retries. The walk ends when the length countdown runs out or a cell rejects all
 * four directions.
 */
using Garralia.MazeGame.Maze;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garralia.MazeGame.Maze.Algorithms
{
    public class MZAlgLine : MZAlg
    {
        private List<int> directions = new List<int>();//1left,2Up,3Right,4Down
        int width, height, linelength;
        public int[,] maze;
        [Range(6, 50)]
        public int linelengthEditor = 20;
       

        float _labelWidth = 100f;

        

        public override MZMaze Run(int width, int height, System.Random random)
        {
            this.width = width;
            this.height = height;
            linelength = linelengthEditor;
            //0 is unholy, 1 is all other;

            print(linelength);
            filldirections();
            return GenerateMaze(width, height);
        }

        MZMaze GenerateMaze(int Width, int Height)
        {
            maze = new int[Width, Height];//2D array

            for (int x = 0; x < Width; x++)
            {

                for (int y = 0; y < Height; y++)
                {
                    maze[x, y] = 0;
                }
            }
            
            // Integer Random.Range excludes its maximum, so the start column runs from 1 to width
            // - 3; for example, width 10 gives 1 to 7.
            buildpath(UnityEngine.Random.Range(1, width - 2), height - 1);

            

            return new MZMaze(maze, width, height);
        }

        /// <summary>
        /// recursively adds position
        /// </summary>
        void buildpath(int x, int y)//generate soultion
                                    //backtracking algo
        {
            
            if (linelength == -1)
                return;//exit maze gen;
            maze[x, y] = 1;//make a holy spot
            // When the remaining length equals the row, every step lowers both by one, so the line
            // goes straight up; for example, linelength 5 at y 5 carves up to row 0.
            if (linelength == y && y > 0)//row above
            {
                linelength--;
                //recursively place up
                buildpath(x, y - 1);
                return;
               
            }
            

            bool done = false;
           
            // An empty list means all four directions were rejected here; the whole recursion then
            // unwinds, with no backtracking to earlier cells.
            if (directions.Count == 0)
            {
                
                print("no path available & start over");
                return;
            }

            int directionIndex = UnityEngine.Random.Range(0, directions.Count);
            int nx = x;
            int ny = y;
           
            switch (directions[directionIndex])//chose it
            {
                case 4://down
                    ny = ny + 1;
                    break;
                case 3:
                    nx = nx + 1;
                    break;
                case 2:
                    ny = ny - 1;
                    break;
                case 1:
                    nx = nx - 1;
                    break;
            }
            if (checkbounds(nx, ny, directions[directionIndex]))
            {
                done = true;
                linelength--;
                filldirections();//reset the direction
                buildpath(nx, ny);
            }

             if (!done)//
            {
                // Removing by index means each remaining direction is tried at most once per cell;
                // every retry and every step adds to the recursion depth.
                directions.RemoveAt(directionIndex);
                buildpath(x, y);//go back up try again 
            }

        }
        void filldirections()
        {
            directions.Clear();
            for (int x = 1; x < 5; x++)
            {
                directions.Add(x);
            }
            
        }

        /// <summary>
        /// parent is the direction moved to reach (x, y), and the neighbour it came from may be
        /// path; for example, moving up (2) allows path at (x, y + 1). Any other path neighbour
        /// rejects the cell.
        /// </summary>
        bool checkbounds(int x, int y,int parent)
        {
            if (x == width || x < 0 || y == height || y < 0)
                return false;//too close to edge of maze
            if (maze[x, y] == 1)
                return false;//already has path
            if (y - 1 > 0 && maze[x, y - 1] == 1 && parent != 4)
                return false;
            if (x - 1 > 0 && maze[x - 1, y] == 1 && parent != 3)
                return false;
            if (y + 1 < height && maze[x, y + 1] == 1 && parent != 2)
                return false;
            if (x + 1 < width && maze[x + 1, y] == 1 && parent != 1)
                return false;
            return true;

        }

    }
}
