/*
 * Holds one carousel slot, with its index, its RentalUnit and a position tween, and shows a
 * texture by giving the UITexture a new unlit transparent material and revealing the background.
 */
using UnityEngine;

public class MSCarouselItem : MonoBehaviour
{
    #region Variables

    private int _carouselIndex;
    private Evmelio.Api.Events.Chronicle.RentalUnit _unit;
    [SerializeField]
    protected GameObject Background;
    [SerializeField]
    protected UITexture MSTexture;

    [SerializeField] protected TweenPosition _MSTween;

    public int CarouselIndex
    {
        get { return _carouselIndex; }
        set { _carouselIndex = value; }
    }

    public Evmelio.Api.Events.Chronicle.RentalUnit Unit
    {
        get { return _unit; }
        set { _unit = value; }
    }

    public TweenPosition MSTween 
    { 
        get 
        { 
            return _MSTween; 
        } 
        set 
        {
            _MSTween = value;
        }
    }

    #endregion

    #region Methods

    public void SetTexture(Texture2D texture)
    {
        // A fresh material is built on each call, so items never share one.
        var _mat = new Material(Shader.Find("Unlit/Transparent Colored"));
        _mat.mainTexture = texture;
        MSTexture.material = _mat;
        MSTexture.uvRect = Rect.MinMaxRect(0f, 0f, 1f, 1f);
        Background.gameObject.SetActive(true);
    }

    public void SetTween( bool val )
    {
        if( MSTween == null )
        {
            // The lookup includes inactive children, and what it finds is cached in the field for
            // later calls.
            MSTween = GetComponentInChildren<TweenPosition>( true );
        }
        MSTween.enabled = val;
    }

    #endregion

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
