/*
 * Holds the labels of one leaderboard row that RankControl fills.
 */
using UnityEngine;

public class RankItem : MonoBehaviour
{
	public UILabel	position;
	public UILabel	nickName;
	public UILabel	info;
}
