/*
 * A popper with no visible effect that triggers transitions: SendPop and SendUnpop pass itself and
 * its transitionLabel to Transition. Its own overrides only log when debug is on.
 */
using UnityEngine;
using NaughtyAttributes;

public class PopperHelper : BasePopper
{
	[Buttons("Pop", "SendPop", "Unpop", "SendUnpop")]
	public Nothing popButtons;

	public bool listen_U_P_Keys = false;

	void Update()
	{
		if(listen_U_P_Keys)
		{
			// The U and P keys work only in the editor or a development build, and only when
			// listen_U_P_Keys is set.
			if(Application.isEditor || Debug.isDebugBuild)
			{
				if(Input.GetKeyUp(KeyCode.U))
				{
					SendUnpop();
				}
				if(Input.GetKeyUp(KeyCode.P))
				{
					SendPop();
				}
			}
		}
	}

	public void SendPop()
	{
		Transition.Pop(this, this.transitionLabel);
	}

	public void SendUnpop()
	{
		Transition.Unpop(this, this.transitionLabel);
	}


	public override void DoPop()
	{
		if(debug)
		{
			Debug.Log("PopperHelper.OnPop()");
		}
	}
	
	public override void DoUnpop()
	{
		if(debug)
		{
			Debug.Log("PopperHelper.DoUnpop()");
		}
	}
	
	public override void SetPopping(float percent)
	{
		if(debug)
		{
			Debug.Log("PopperHelper.SetPopping(" + percent + ");");
		}
	}
	
	public override void SetUnpopping(float percent)
	{
		if(debug)
		{
			Debug.Log("PopperHelper.SetUnpopping(" + percent + ");");
		}
	}
}
