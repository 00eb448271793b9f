/*
 * Stores a leaderboard row and builds its display label: the rank, the first name, then initials
 * for later names, in bold when the row's id matches the stored local player id.
 */
using System;
using UnityEngine;

public class friendVal
{
	public string id;
	public string name;
	public string url;
	public int score;
	
	public friendVal(string locId, string locName, string locUrl, int locScore)
	{
		id = locId; name = locName; url = locUrl; score = locScore;
	}
}

public class FacebookRow
{
	public SpriteRenderer image;
	public string flagName;
	public float score;
	public string machinedName;
	public string[] names;
	
	public int index;
	public string which;
	public string longName;
	public string id;
	
	public void nameWrite(string n)
	{
    	if(n == null)
    		return;
		
		longName = n;
		
		names = n.Trim().Split(new char[]{' '});
		
		bool me = PlayerPrefs.GetString("meFBUserID") == id;
		
		string rString = (me? "<b>" : "")
				+ (index != -1 ? index.ToString() : "-") + ". ";
		
		// For "Ann Marie Lee" at index 3, this builds "3. Ann M. L. ", while a single name stays
		// whole and index -1 prints "-" as the rank.
		for(int x = 0; x < names.Length; x++)
		{
			
			if(x == names.Length - 1)
			{
				if(names.Length > 1)
					names[x] = names[x].Substring(0,1) + ".";
			}
			else if(x != 0 && names[x].Length > 1)
				names[x] = names[x].Substring(0,1) + ".";
				
			rString += names[x] + " ";
		}
		
		machinedName = rString + (me? "</b>" : "");
	}
	
	public void scoreWrite(float s)
	{
		score = s;
	}
}
