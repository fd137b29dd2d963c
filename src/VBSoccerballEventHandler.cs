using UnityEngine;

/// <summary>
/// Kicks the child "soccerball" when a virtual button under this object is pressed, then puts it to
/// sleep once it slows down.
/// </summary>
public class VBSoccerballEventHandler : MonoBehaviour, IVirtualButtonEventHandler
{
    private GameObject mSoccerball;
    private bool mIsRolling;
    private float mTimeRolling;
    private float mForce = 0.4f;
    
    #region MonoBehaviour_Methods
    
    void Start()
    {
        // Throws if there is no direct child named "soccerball".
        mSoccerball = transform.FindChild("soccerball").gameObject;
        
        VirtualButtonBehaviour vb = GetComponentInChildren<VirtualButtonBehaviour>();
        // With no virtual button in the children, nothing is registered and the ball is never
        // kicked.
        if (vb)
        {
            vb.RegisterEventHandler(this);
        }
        
        // Adjust force when the target is scaled
        mForce *= transform.localScale.x;
    }
    
    void Update()
    {
        // Runs every frame but is only read while rolling, and a kick resets it.
        mTimeRolling += Time.deltaTime;
        
        // If the soccerball is rolling after being kicked and the
        // dynamics has calmed down then make the soccerball sleep
        if (mIsRolling && mTimeRolling > 1f)
        {
            // Checked only after at least one second of rolling.
            if (mSoccerball.rigidbody.velocity.magnitude < 5f)
            {
                mSoccerball.rigidbody.Sleep();
                mIsRolling = false;
            }
        }
    }
    
    #endregion // MonoBehaviour_Methods
    
    
    #region PRIVATE_METHODS
    
    //--------------------------------------------------------
    // Kick the soccerball in a random direction on the field
    // 
    private void KickSoccerball()
    {
        Bounds bnds = collider.bounds;
        // Centered on the local origin. For example, extents 5 by 3 give x from -5 to 5 and z from
        // -3 to 3.
        Rect area = new Rect(-bnds.extents.x, -bnds.extents.z, bnds.size.x, bnds.size.z);
        
        Vector2 dir = Vector2.zero;
        
        // Kick the ball up to 20 times should it hit the field border
        for (int j=0; j < 20; j++)
        {
            // If all 20 tries land outside the area, the last direction is used anyway.
            dir = Random.insideUnitCircle.normalized;

            // Calculate the soccerball position as 2D point
            Vector3 soccerballPosition = mSoccerball.transform.localPosition *
                                            transform.localScale.x;
            // Predicted resting point, 1.5 times the force along the kick direction.
            Vector2 ballLocation = new Vector2(soccerballPosition.x,
                                               soccerballPosition.z)
                                        + dir * mForce * 1.5f;
            
            if (area.Contains(ballLocation))
            {
                break;
            }
        }
        
        // Convert kick direction to a 3D vector
        Vector3 direction = new Vector3(dir.x, 0, dir.y).normalized;
        
        // Cross product is used to calculate the rotation axis
        Vector3 rotationAxis = Vector3.Cross(Vector3.up, direction).normalized;
        
        // The soccerball is kicked with an instant velocity change
        mSoccerball.rigidbody.AddForce(direction * mForce, ForceMode.VelocityChange);
        
        // A torque is added to mimic ball spin when the ball is rolling
        mSoccerball.rigidbody.AddTorque(rotationAxis * mForce, ForceMode.VelocityChange);
        
        mIsRolling = true;
        mTimeRolling = 0f;
    }
    
    #endregion // PRIVATE_METHODS
    
    
    #region IVirtualButtonEventHandler_Implementation
    
    public void OnButtonPressed(VirtualButtonBehaviour vb)
    {
        Debug.Log("OnButtonPressed");

        KickSoccerball();
    }
    
    public void OnButtonReleased(VirtualButtonBehaviour vb)
    {
        Debug.Log("OnButtonReleased");
    }
    
    #endregion // IVirtualButtonEventHandler_Implementation
}
