/*
 * Serializable record of a support item's id, avatar string and level, with private fields that
 * Unity stores and public get/set properties.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemSupportMode
{
	[SerializeField] private string itemId;
	public string ItemId { get => itemId; set => itemId = value; }

	[SerializeField] private string avatar;
	public string Avatar { get => avatar; set => avatar = value; }

	[SerializeField] private int level;
	public int Level { get => level; set => level = value; }
}
