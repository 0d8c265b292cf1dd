using System;

/// <summary>
/// Base custom action node for the ActionGraph system
/// </summary>
public class ANode_Base : Element_Base, IActionNode
{
	//	data
	private bool _isFakeActivated;
	/// <summary>
	/// Set only by Activate. FakeActivate leaves it false.
	/// </summary>
	private bool _isActivated;
    
    
    //	methods		
    /// <summary>
    /// Determines whether this instance is fake activated.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance is fake activated; otherwise, <c>false</c>.
    /// </returns>
	public bool IsFakeActivated ()
	{
		return this._isFakeActivated;
	}

    /// <summary>
    /// Fake activation of Action Node. (Make activation state is correct, but not actually 
    /// called Activate() )
    /// </summary>
	public virtual void FakeActivate ()
	{
		// Marks the node as activated for state checks without running UseExternals or setting
		// IsActivated.
		this._isFakeActivated = true;
	}

    /// <summary>
    /// Determines whether called Activate()
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance is activated; otherwise <c>false</c>.
    /// </returns>
	public bool IsActivated ()
	{
		return this._isActivated;
	}

    /// <summary>
    /// Activate the instance of the ActionNode. 
    /// </summary>
	public virtual void Activate ()
	{
	    // Externals are resolved before the node reports itself as activated.
	    this.UseExternals();
		this._isActivated = true;
	}
	
    /// <summary>
    /// Will be called in each frame
    /// </summary>
	public virtual void Process ()
	{
        return;
	}
		
    /// <summary>
    /// Will be called at destructor
    /// </summary>
	public virtual void Terminate ()
	{
		return;
	}

    /// <summary>
    /// Gets the name of the node for Unity View
    /// </summary>
    public static string GetName()
    {
        return "Empty Node";
    }

    /// <summary>
    /// Gets the icon. Not work for now.
    /// </summary>
    public static string GetIcon()
    {
        return null;
    }
	
    /// <summary>
    /// Make this element Invisible in the Editor
    /// </summary>
    /// <param name='visible'>
    /// Visible value.
    /// </param>
    public void SetVisible(bool visible)
    {
        this._visible = false;
    }

    /// <summary>
    /// Make copy of the whole context (activeated and unit) from this instance 
    /// to assigned implementing instance of the IActionNode
    /// <br/>
    /// Alert! if you make copies of the fake activated node in the activated 
    /// graph: the node.begin -> emptyNode -> node.end they will never be activated 
    /// <br/>
    /// THERE IS NO SUCH FUNCTION FOR TREES!
    /// </summary>
	public void CopyContext ()
	{
		// Overwrites the fake flag with the real one, so a node that was only fake activated ends
		// with both flags false.
		this._isFakeActivated = this._isActivated;
	}
}
