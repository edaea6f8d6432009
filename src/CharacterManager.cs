/*
 * Lazily created global list of game characters; AddChar keeps duplicates and RemoveChar removes
 * only the first match. The public constructor still lets callers build separate instances.
 */
using System.Collections.Generic;

public class CharacterManager
{
    static CharacterManager s_instance;
    protected List<GameChar> m_listChar = new List<GameChar> ();


	public CharacterManager()
	{		
	}

    static public CharacterManager Instance
    {
        get
        {
            if(s_instance == null)
            {
                s_instance = new CharacterManager();
            }
            return s_instance;
        }
    }

    public void AddChar(GameChar c)
    {
        m_listChar.Add(c);
    }

    public void RemoveChar(GameChar c)
    {
        m_listChar.Remove(c);
    }

}
