using UnityEngine;

public class HelpContentState : State
{	
    public HelpContentState()
    {	
    }   
}
