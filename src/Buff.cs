/*
 * Holds a turn count plus armour and damage values, logging each construction.
 */
using UnityEngine;

public class Buff{
    public int leftTurn;
    public int myArm;
    public int myDmg;
    
	// Use this for initialization
	public Buff () {
        Debug.Log("new buff created");
    }

    void Start()
    {
        leftTurn = 0;
        myArm = 0;
        myDmg = 0;
    }
	
	void Update () {
	
	}
}
