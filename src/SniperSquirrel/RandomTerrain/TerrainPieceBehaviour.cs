/*
 * Recycles one ground piece. Each LateUpdate it compares its sprite bounds with the camera's view.
 * Once a piece that had been on screen leaves the view, it takes the next piece data and jumps
 * TerrainWidth to the right, behind the last piece. reset copies that data's sprite and points
 * into the piece's ground collider and its child trigger.
 */
using UnityEngine;
using LansaDex.Utility;

namespace SniperSquirrel.RandomTerrain
{
  public class TerrainPieceBehaviour : MonoBehaviour
  {
    public TerrainManager manager;
    
    private EdgeCollider2D edgeCollider2D;
    private EdgeCollider2D trigger;
    private SpriteRenderer spriteRenderer;
    
    private bool _isVisible;
    
    // Use this for initialization
    void Start ()
    {
      renderer.sortingLayerName = "foreground";
      renderer.sortingOrder = 1000;
      
      edgeCollider2D = GetComponent<EdgeCollider2D>();
      // The trigger is the first child, as TerrainManager creates it.
      trigger = transform.GetChild(0).GetComponent<EdgeCollider2D>();
      spriteRenderer = (renderer as SpriteRenderer);
      reset();
    }
    
    void LateUpdate()
    {
      if (GameManager.Instance.CurrentCamera != null)
      {
        Vector3 camBoundMin = 
          GameManager.Instance.CurrentCamera.ViewportToWorldPoint(
            new Vector3(0.0f,0.0f,2.0f));
        Vector3 camBoundMax =
          GameManager.Instance.CurrentCamera.ViewportToWorldPoint(
            new Vector3(1.0f,1.0f,2.0f));
        
        Bounds b = 
          new Bounds(
              camBoundMin + ((camBoundMax-camBoundMin)/2.0f),
              camBoundMax-camBoundMin);
        
        // Only a change from visible to hidden recycles, so pieces starting beyond the right edge
        // wait until they scroll into view. With five pieces 512 wide, the one at x 0 moves to
        // 2560, just past the one at 2048.
        if (_isVisible && !b.Intersects(this.renderer.bounds))
        {
          _isVisible = false;
          this.reset();
          transform.Translate(manager.TerrainWidth,0,0);
        }
        else if (!_isVisible && b.Intersects(this.renderer.bounds))
        {
          _isVisible = true;
        }
      }
    }
      
    private void reset()
    {
      TerrainPieceData d = manager.NextTerrainPieceData();
      spriteRenderer.sprite = d.sprite;
      edgeCollider2D.Reset();
      // Points are copied into a new array rather than handing the collider the array shared
      // through TerrainPieceData.
      Vector2[] points = new Vector2[d.groundPoints.Length];
      int it;
      for (it=0; it < d.groundPoints.Length; it++)
      {
        points[it] = d.groundPoints[it];
      }
      edgeCollider2D.points = points;
      
      trigger.Reset();
      // Marks the edge as a trigger, so it raises trigger events instead of colliding physically.
      trigger.isTrigger = true;
      points = new Vector2[d.triggerPoints.Length];
      for (it=0; it < d.triggerPoints.Length; it++)
      {
        points[it] = d.triggerPoints[it];
      }
      trigger.points = points;
    }
  }
}
