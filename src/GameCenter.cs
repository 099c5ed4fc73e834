/*
 * Empty singleton with no members.
 */
using UnityEngine;

public class GameCenter : Singleton<GameCenter>
{

}
