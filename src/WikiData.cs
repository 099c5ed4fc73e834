/*
 * Per-button data: the element ID that wiki entries are matched against, and the frame indices for
 * its locked and available sprites.
 */
using UnityEngine;
public class WikiData : MonoBehaviour 
{
	[SerializeField]
	private int m_iElemendID;

	[SerializeField]
	private int m_iAvailableTextureID;

	[SerializeField]
	private int m_iLockedTextureID;

    public int ID
	{
		get{return m_iElemendID;}
	}

	public int AvailableTexture
	{
		get{return m_iAvailableTextureID;}
	}

	public int LockedTexture
	{
		get{return m_iLockedTextureID;}
	}
}
