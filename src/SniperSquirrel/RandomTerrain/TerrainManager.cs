/*
 * Builds an endless ground strip. Start turns each prefab into shared piece data, then spawns
 * enough empty pieces side by side from the camera's bottom-left corner to cover the set number of
 * screens. Each piece's TerrainPieceBehaviour takes its sprite and colliders from
 * NextTerrainPieceData. TerrainWidth, the strip's full length, is how far a piece jumps when it is
 * recycled.
 */
using UnityEngine;
using System;
using LansaDex.Attributes;
using LansaDex.Utility;

namespace SniperSquirrel.RandomTerrain
{
  public class TerrainManager : MonoBehaviour
  {
    [SerializeField]
    [PrivateSerialized("Ground Offset", "Positive or negative, how far away from ground is the trigger?")]
    private int _groundOffset = 8;
    [PrivateSerialized("Screens to fill")]
    [SerializeField]
    private float _screensToFill = 2.5f;

    [PrivateSerialized("Terrain Piece Prefabs","Listed in order of connection.  It is assumed the last connects to the first.")]
    [SerializeField]
    private GameObject[] _terrainPiecePrefabs = new GameObject[7];
    
    public float TerrainWidth
    {
      get;
      private set;
    }
    
    public string playerCollisionLayer = "terrain";
    
    public string fallingObjectTriggerLayer = "bottom";
    
    private GameObject[] _pieces;
    
    private TerrainPieceData[] _pieceData;
    private int _dataIdx;
    
    void Start()
    {
      _pieceData = new TerrainPieceData[_terrainPiecePrefabs.Length];
      for (int i = 0; i < _terrainPiecePrefabs.Length; i++)
      {
        // Each prefab needs a SpriteRenderer and an EdgeCollider2D; that collider's points become
        // the trigger edge, and the ground edge is those points moved by _groundOffset.
        _pieceData[i] = new TerrainPieceData(
                   _terrainPiecePrefabs[i].GetComponent<SpriteRenderer>().sprite,
                   _terrainPiecePrefabs[i].GetComponent<EdgeCollider2D>(),
                   _groundOffset);

      }
      _dataIdx = 0;

      // Create new pieces and give them their image and collider
      int numPieces = Mathf.CeilToInt(_screensToFill * Screen.width / 
                      _pieceData[0].sprite.bounds.size.x);
      // The piece count is the covered width over the first sprite's width, rounded up: 2.5
      // screens of 960 against a width of 512 gives 4.69, so 5 pieces and a TerrainWidth of 2560.
      _pieces = new GameObject[numPieces];
      TerrainWidth = _pieceData[0].sprite.bounds.size.x * numPieces;

      Vector3 startPos =
        GameManager.Instance.CurrentCamera.ViewportToWorldPoint(
          new Vector3(0.0f, 0.0f, 2.0f));
      Debug.Log("Start terrain pos: " + startPos);
      for (int pieceCount = 0; pieceCount < _pieces.Length; pieceCount++)
      {
        _pieces[pieceCount] = 
          new GameObject("TerrainPiece " + pieceCount, 
                         new Type[] {typeof(SpriteRenderer),typeof(EdgeCollider2D)});
        _pieces[pieceCount].layer= LayerMask.NameToLayer(playerCollisionLayer);
        
        GameObject trigger = new GameObject("Trigger",(new Type[]{typeof(EdgeCollider2D)}));
        trigger.transform.parent = _pieces[pieceCount].transform;
        trigger.layer = LayerMask.NameToLayer(fallingObjectTriggerLayer);
        
        // Each piece sits i sprite widths to the right of the start, so neighbours touch.
        _pieces[pieceCount].transform.position = startPos;
        _pieces[pieceCount].transform.Translate(new Vector3(
            TerrainWidth*pieceCount/numPieces, 
            0), Space.World);
        
        TerrainPieceBehaviour tpb = 
          _pieces[pieceCount].AddComponent<TerrainPieceBehaviour>();
        // This is set before the piece's Start runs, which is where the piece first reads its
        // data.
        tpb.manager = this;
      }
    }
    
    /// <summary>
    /// Hands out data round-robin: with 7 prefabs it returns indices 0 to 6, then 0 again.
    /// </summary>
    internal TerrainPieceData NextTerrainPieceData()
    {
      TerrainPieceData tpd=_pieceData[_dataIdx];
      _dataIdx = (_dataIdx + 1) %_pieceData.Length;
      return tpd;
    }
  }
}
