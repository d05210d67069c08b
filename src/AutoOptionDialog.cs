/*
 * Holds the choices of an option dialog with three toggle groups: field type, rarity and
 * arrangement. Each change handler finds the sender's index in its toggle array and reads the
 * value at the same index of the matching id array, storing it for the read-only properties. OK
 * and Cancel only forward to the delegates a caller assigns, and OnDestroy drops both. Toggle
 * alternates the animator's start and close triggers, and Start calls it once to show the dialog.
 */
using UnityEngine;

public class AutoOptionDialog : MonoBehaviour {

    public DialogOkDelegate dialogOkDelegate;
    public delegate void DialogOkDelegate();
    public DialogCancelDelegate dialogCancelDelegate;
    public delegate void DialogCancelDelegate();

    public UIToggle selectedToggle;


    [SerializeField]
    protected UIToggle[]    fieldTypeGameObjects = new UIToggle[]{};

    /// <summary>
    /// Index-aligned with fieldTypeGameObjects: the toggle at index i selects fieldTypeIds[i], so
    /// this array needs at least as many entries as the toggle array.
    /// </summary>
    [SerializeField]
    protected int[]                 fieldTypeIds = new int[] {};

    [SerializeField]
    protected UIToggle[]            rarityGameObjects = new UIToggle[] {};
    
    [SerializeField]
    protected int[]                 rarityIds = new int[] {};

    [SerializeField]
    protected UIToggle[]            arrangementGameObjects = new UIToggle[] {};

    [SerializeField]
    protected TYPE_ARRANGEMENT[]    arangementIds = new TYPE_ARRANGEMENT[] {};
    
    public enum TYPE_ARRANGEMENT : int
    {
        SERIAL      = 1,
        PARALLEL    = 2
    }

    private int _fieldType = 0;
    public int FieldType { 
        get { 
            return _fieldType;
        }
    }

    private int _rarity = 0;
    public int Rarity { 
        get {
            return _rarity;
        }
    }
    
    /// <summary>
    /// Starts as PARALLEL and keeps that value until OnArrangementChanged runs.
    /// </summary>
    private TYPE_ARRANGEMENT _arrangement = TYPE_ARRANGEMENT.PARALLEL;
    public TYPE_ARRANGEMENT Arrangement { 
        get {
            return _arrangement;
        }
    }

	void Start () {
        Toggle();
	}
	
    private void OnDestroy()
    {
        dialogOkDelegate = null;
        dialogCancelDelegate = null;
    }


    public void OnFieldTypeChanged(UIToggle toggle_)
    {
        // Unlike the rarity and arrangement handlers, this one never resets, so a toggle switching
        // off leaves the last field type in place.
        int index_ = System.Array.IndexOf(fieldTypeGameObjects, toggle_);

        if( toggle_.value && index_ != -1 ) {
            _fieldType = fieldTypeIds[index_];
        }
    }

    public void OnRarityChanged(UIToggle toggle_)
    {
        _rarity = 0;
        
        int index_ = System.Array.IndexOf(rarityGameObjects, toggle_);
        
        if( toggle_.value && index_ != -1 ) {
            _rarity = rarityIds[index_];
        }
    }

    public void OnArrangementChanged(UIToggle toggle_)
    {
        // 0 matches neither SERIAL nor PARALLEL, so Arrangement reads 0 when the sender is off or
        // is not in arrangementGameObjects.
        _arrangement = (TYPE_ARRANGEMENT)0;
        
        int index_ = System.Array.IndexOf(arrangementGameObjects, toggle_);
        
        if( toggle_.value && index_ != -1 ) {
            _arrangement = arangementIds[index_];
        }
    }

    public void OnOk()
    {
        if( dialogOkDelegate != null ) {
            dialogOkDelegate();
        }
    }

    public void OnCancel()
    {
        if( dialogCancelDelegate != null ) {
            dialogCancelDelegate();
        }
    }

    private bool isShowing = false;
    public Animator _animator;

    public void Toggle()
    {
        if (!isShowing)
        {
            this.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            _animator.SetTrigger("start");

            isShowing = true;
        }  
        else
        {
            _animator.SetTrigger("close");
            isShowing = false;
        }
    }
}
