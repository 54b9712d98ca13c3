/*
 * Unity component that stores one Rummy Poker card value on its GameObject.
 */
using UnityEngine;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Public;
public class CardScript : MonoBehaviour
{

    public Poker m_poker ;
    
}
