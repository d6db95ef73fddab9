/*
 * Shows a tutorial overlay that copies a chosen image's sprite and placement onto a click target
 * with a finger pointer, and runs a stored callback when that target is clicked. SetData must be
 * called before Init. It records the source image, its local position, the callback, the sizing
 * choice and an optional transform whose position takes priority. Init looks up the child objects
 * and wires the click handler only on its first call, guarded by viewFlag, then applies the stored
 * data on every call. Dispose only hides the finger.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class NewBieGuidePanelManager : Singleton<NewBieGuidePanelManager>, IManagerHandler
{
    private bool _viewFlag = false;
    public Transform _NewBieGuideFingerPrefab;

    public bool _hasGuidePump = false;
    public bool _hasGuideWater = false;
    public bool _hasGuide4TipsTrans = false;
    public bool _hasGuideExplode = false;
    public bool _hasGuideAdTrans = false;

    private Image _myClickTrans;
    private GameObject _myFingerObj;
    private Image _myClickTargetImg;
    Vector3 m_myClickPos;
    Action m_callBack;

    Image m_HighLightImage;
    bool m_SetSizeEqulParent;

    Transform _mTargetPos;

    public bool viewFlag { get => _viewFlag; set => _viewFlag = value; }

    public void AddEventListener()
    {
        // The handler is assigned rather than added. It reads m_callBack only when a click
        // happens, so a later SetData changes which action runs. The click first calls
        // BacktoForward with three ChangeSSNoInit entries, then runs the callback if one is set.
        EventTriggerListener.Get(_myClickTrans.gameObject).onClick = o =>
        {
            MyGameManager.Instance.BacktoForward(new List<PushStackType> {
                        PushStackType.ChangeSSNoInit,
                        PushStackType.ChangeSSNoInit,
                        PushStackType.ChangeSSNoInit });

            if (m_callBack != null)
                m_callBack();
        };
    }

    public void Dispose()
    {
        _myFingerObj.SetActive(false);
    }

    public void FindView()
    {
        _myClickTrans = transform.Find("myClickImg").GetComponent<Image>();
        _myClickTargetImg = transform.Find("myClickImg/myClickTargetImg").GetComponent<Image>();
        _myFingerObj = transform.Find("myClickImg/Finger").gameObject;


    }

    public void Init()
    {
        if (!viewFlag)
        {
            viewFlag = true;
            FindView();
            AddEventListener();
        }

        // A target transform given to SetData wins; without one, the position captured in SetData
        // is used.
        _myClickTrans.transform.localPosition = _mTargetPos == null ? m_myClickPos : _mTargetPos.localPosition;
        _myClickTargetImg.sprite = m_HighLightImage.sprite;

        // When true, rotation, scale and rect size are copied from the source image. When false,
        // the sprite's native size is used and the source's rotation and scale are left alone.
        if (m_SetSizeEqulParent)
        {
            _myClickTargetImg.transform.localRotation = m_HighLightImage.transform.localRotation;
            _myClickTargetImg.transform.localScale = m_HighLightImage.transform.localScale;
            _myClickTargetImg.GetComponent<RectTransform>().sizeDelta = m_HighLightImage.GetComponent<RectTransform>().sizeDelta;
        }
        else
        {
            _myClickTargetImg.SetNativeSize();
        }

        _myFingerObj.SetActive(true);
    }

    public void SetData(Image pMyClickPos,Action pCallBack,bool pSetSizeEqulParent = true,Transform pTargetPos = null)
    {
        // Vector3 is a value type, so this is a snapshot: moving the source image after SetData
        // does not move the target. The image itself is kept by reference, though, so its sprite
        // is read when Init runs.
        m_myClickPos = pMyClickPos.transform.localPosition;
        m_callBack = pCallBack;
        m_HighLightImage = pMyClickPos;
        m_SetSizeEqulParent = pSetSizeEqulParent;
        _mTargetPos = pTargetPos;
    }
}
