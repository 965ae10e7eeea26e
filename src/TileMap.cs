/*
 * When Start runs, lays out a grid of Row by Colunm copies of TilePerfabs, places each one as a
 * child of this object, and scales each to TileScale.
 */
using UnityEngine;

public class TileMap: MonoBehaviour
{
    public int Row = 50; //横行
    public int Colunm = 50;//总列
    public float Width = 2.0f;//瓦片overlay的宽
    public float Height = 2.0f;//瓦片overlay的高
    public Vector2 StartPoint; //左上角开始点
    public GameObject TilePerfabs;
    public Vector2 TileScale;
    private void Start()
    {
        renderTileMap();
    }

    private void renderTileMap()//按行创建
    {
        //遍历瓦片的视德取景器中的横行与竖列
        for (int i = 0; i <Row; i++)
        {
            for (int j = 0; j < Colunm; j++)
            {
                // i steps right by Width and j steps down by Height. With StartPoint (0,0) and
                // size 2, i=3, j=1 gives (6, -2, -1). The defaults produce 2500 tiles.
                float x = StartPoint.x+i * Width;
                float y = StartPoint.y-j * Height;
                GameObject TileGo = Instantiate(TilePerfabs, new Vector3(x, y, -1), Quaternion.identity);
                TileGo.transform.SetParent(this.transform);
                // Scale is set after parenting, so TileScale is relative to the map object.
                TileGo.transform.localScale = TileScale;
            }
        }
    }

}
