/*
 * Plays the awakening animation. SetItemLength clones the item cell prefab into a container, and
 * SetTexure fills those cells and the model view. AnimationStart then begins a timer that reveals
 * one cell every half second, after which the Animator shows the model. MotionEnd returns through
 * the manager's OnBack.
 */
using UnityEngine;
using FenvaTo;
using System.Collections.Generic;

public class AwakeAnimationSceneView : MonoBehaviour
{

    [SerializeField]
    private AwakeAnimationAbstructImageView MSView;
    [SerializeField]
    private AwakeAnimationItemImageView ItemView;
    [SerializeField]
    private GameObject ItemContainer;

    [SerializeField]
    private AwakeAnimationManager AnimationManager;

    private bool isAnimationPlay = false;



    private int itemLength = 0;
    private AwakeAnimationItemImageView[] itemImageViews;

    void Awake()
    {
    }

    void Start()
    {
    }

    public void SetItemLength(int total)
    {
        itemLength = total;
        itemImageViews = new AwakeAnimationItemImageView[itemLength];
        int fullScreenWidth = 640;
        int fullScreenWidthHalf = fullScreenWidth >> 1;
        int x = 0;
        int xDelta = 240;
        int xBaseShift = -100;
        int yDelta = 60;
        int zDelta = 100;

        AwakeAnimationItemImageView itemView;
        Vector3 tempPos = Vector3.zero;
        Transform objTransform = ItemContainer.transform;
        for (int i = 0; i < itemLength; i++)
        {
            // With more than one item, x steps by 240 and wraps by 640 once it passes 320,
            // spreading cells across the screen. For four items x is 140, -260, -20 and 220; a
            // single item stays at x = 0.
            if (itemLength > 1)
            {
                xBaseShift += xDelta;
                if (xBaseShift > fullScreenWidthHalf)
                {
                    xBaseShift -= fullScreenWidth;
                }
                x = xBaseShift;
            }
            // setting
            tempPos.x = x;
            // y falls randomly in [-60, 0] and z in [0, 100], so cells are staggered in height and
            // depth.
            tempPos.y = -(Random.value * yDelta);
            tempPos.z = Random.value * zDelta;
            itemView = GameObject.Instantiate(ItemView);
            itemView.transform.SetParent(objTransform, false);
            itemView.transform.transform.localPosition = tempPos;
            // Cells stay hidden until CountUP reveals them one by one.
            itemView.gameObject.SetActive(false);
            itemImageViews[i] = itemView;
        }
    }
    public void SetTexure(Texture2D msTex, List<Texture2D> itemTextureList)
    {
        MSView.SetImageFromTexture2D(msTex);
        AwakeAnimationItemImageView itemView;
        Texture2D texture2d;
        for (int i = 0; i < itemLength; i++)
        {
            itemView = itemImageViews[i];
            // itemTextureList must hold at least itemLength entries.
            texture2d = itemTextureList[i];
            // Activating the cell briefly lets the image view's Awake run and cache its UITexture
            // before the texture is assigned; the cell is then hidden again until it is revealed.
            itemView.gameObject.SetActive(true);
            itemView.SetItemTexture(texture2d);
            itemView.gameObject.SetActive(false);
        }
    }
    bool isCountUP;
    float timer;
    float waitingTime = 0.5f;
    int count;

    public void AnimationStart()
    {
        isCountUP = true;
    }



    void Update()
    {
        if (isCountUP)
        {
            CountUP();
        }
    }

    void CountUP()
    {
        timer += Time.deltaTime;
        
        // Each tick past 0.5 s reveals the next cell; one tick after the last cell, the model
        // appears and counting stops. With four items, cells appear at about 0.5, 1.0, 1.5 and 2.0
        // s and the model at 2.5 s.
        if(timer > waitingTime)
        {
            if(count >= itemLength)
            {
                MoveMS();
                isCountUP = false;
            }
            else
            {
                MoveItem(itemImageViews[count], count);
            }
            count++;
            // Resetting to 0 drops any overshoot past waitingTime, so ticks drift slightly later
            // than exact half seconds.
            timer = 0;
        }
    }
    void MoveItem(AwakeAnimationItemImageView itemView, int index)
    {
        GameObject child = itemView.gameObject;
        child.SetActive(true);
    }

    void MoveMS()
    {
        GetComponent<Animator>().SetInteger(AwakeAnimationConstants.IS_MS_APPEAR, 1);
    }

    public void MotionEnd ()
    {
        
        AnimationManager.OnBack();
    }
}
