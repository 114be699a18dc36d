/*
 * Arranges the child transforms of this object into a grid of map tiles when RefreshPos is called;
 * Start and Update do nothing.
 */
using UnityEngine;

public class Map : MonoBehaviour {
    public int Pixelunit;
	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    //加载到指定页位置
    public void RefreshPos()
    {
        // Tiles per row is 1136 / Pixelunit rounded up, e.g. Pixelunit 256 gives 5. Children are
        // named map(row,col) counting from 1 and placed Pixelunit / 100 apart, each new row lower.
        // So the sixth child becomes map(2,1) at (0, -2.56).
        int cultcount = Mathf.CeilToInt(1136f / Pixelunit);
        int rowcount = Mathf.CeilToInt(640f / Pixelunit);
        int cultcout = 0;
        int rowcout = 0;
        int mapcout = 0;
        foreach (Transform child in transform)
        {
            mapcout++;
            child.name = "map(" + (rowcout+1) + "," + (cultcout+1) + ")";
            child.localPosition = new Vector3(cultcout * Pixelunit / 100f, rowcout * -Pixelunit / 100f);


            if (cultcout + 1 < cultcount)
            {
                cultcout++;
            }
            else
            {
                cultcout = 0;
                rowcout++;
            }
        }
    }
}
