/*
 * Populates a level on start by spawning one pooled enemy at each enemy marker, then one player at
 * each player marker using the stored skin choice.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LvCtrl : MonoBehaviour
{
	public List<Transform> EnemyPosList = new List<Transform>();

	public List<Transform> PlayerList = new List<Transform>();

	private Transform enemyTra;

	private Transform playerTra;

	private GameData gameData;

	private void Start()
	{
		this.gameData = Singleton<DataManager>.Instance.data;
		for (int i = 0; i < this.EnemyPosList.Count; i++)
		{
			this.enemyTra = PoolManager.Pools["CreateObj"].Spawn("Enemy");
			this.enemyTra.position = this.EnemyPosList[i].position;
		}
		this.CreatePlayer();
	}

	public void CreatePlayer()
	{
		for (int i = 0; i < this.PlayerList.Count; i++)
		{
			// The pool key is built from the skin ID; for example, skinID 2 spawns "Player2" from
			// the CreateObj pool.
			this.playerTra = PoolManager.Pools["CreateObj"].Spawn("Player" + this.gameData.skinID);
			this.playerTra.position = this.PlayerList[i].position;
		}
	}
}
