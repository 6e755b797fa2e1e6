/*
 * Forwards pointer down, move and up calls unchanged to the single shared GameCtrl instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImgPlayCtrl : MonoBehaviour
{
	public void PointDown()
	{
		MonoSingleton<GameCtrl>.Instance.PointDown();
	}
	public void PointMove()
	{
		MonoSingleton<GameCtrl>.Instance.PointMove();
	}
	public void PointUp()
	{
		MonoSingleton<GameCtrl>.Instance.PointUp();
	}
}
