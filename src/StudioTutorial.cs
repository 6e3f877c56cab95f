/*
 * Runs the studio tutorial as a chain of phases, with progress kept in
 * SaveData.Instance.studioTutorial. PhaseDataList gives each phase a message key and position,
 * optional help and the next phase, and SetSort numbers that chain so SetData can refuse to move
 * backwards. Initialize registers the static Instance, rewinds saved progress to a restart point
 * and applies it. Other screens then advance it through the static SetData(Phase), and NextPhase
 * follows the chain. Each phase applied shows its message, runs any side effect, places the tap
 * collider and arms the pointing finger; reaching Finish hides everything.
 */
using System.Collections.Generic;
using UnityEngine;

public class StudioTutorial : MonoBehaviour
{
    /// <summary>
    /// Enum order is not the tutorial order: Finish has value 1. The real order comes from the next
    /// links and the sort numbers.
    /// </summary>
    public enum Phase	// 進捗度
    {
        Greeting,       //MsgBoxにて挨拶
        Finish,         //終了

        OpenCatList,
        SelectMongrel,
        PlacementMongrel,
        CloseCatIdentityWindow,
        CloseCatList,
        CaptureReady,
        CaptureExecute,
        ShareDescription,
        SaveImage,
        OpenAlbum,
        AlbumDescription,

        GoodLuck,
    }

    public class PhaseData
    {
        public int id;
        public MessageData messageData;
        public Help help;
        public int next;
        /// <summary>
        /// Position in the chain, starting at 1. It stays 0 until SetSort runs.
        /// </summary>
        public int sort;

        public PhaseData(int id, MessageData messageData, Help help, int next = -1)
        {
            this.id = id;
            this.messageData = messageData;
            this.help = help;

            // A next of -1 means the following enum value, e.g. OpenCatList (2) leads to
            // SelectMongrel (3). Greeting and GoodLuck set next explicitly because their following
            // values do not fit the chain.
            if(next == -1)
            {
                this.next = id + 1;
            }
            else
            {
                this.next = next;
            }
        }
    }

    public class MessageData
    {
        public string textKey;
        public bool nextMark;
        /// <summary>
        /// Local Y of the message window: 270 for top, -270 for bottom, or any value given
        /// directly.
        /// </summary>
        public float posY;

        private const float posTop = 270.0f;
        private const float posBottom = -270.0f;

        public MessageData(string textKey, bool nextMark, bool isPosTop)
        {
            this.textKey = textKey;
            this.nextMark = nextMark;
            this.posY = isPosTop ? posTop : posBottom;
        }

        public MessageData(string textKey, bool nextMark, float posY)
        {
            this.textKey = textKey;
            this.nextMark = nextMark;
            this.posY = posY;
        }
    }

    public class Help
    {
        public int category;
        public int page;

        public Help(int category, int page)
        {
            this.category = category;
            this.page = page;
        }
    }

    /// <summary>
    /// Every entry passes null help, so SetHelp hides the help object in all phases.
    /// </summary>
    private readonly List<PhaseData> PhaseDataList = new List<PhaseData>()
    {
        new PhaseData((int)Phase.Greeting, new MessageData("st1", true, true), null, (int)Phase.OpenCatList),
        new PhaseData((int)Phase.OpenCatList, new MessageData("st2", false, false), null, -1),
        new PhaseData((int)Phase.SelectMongrel, new MessageData("st3", false, false), null, -1),
        new PhaseData((int)Phase.PlacementMongrel, new MessageData("st4", false, false), null, -1),
        new PhaseData((int)Phase.CloseCatIdentityWindow, new MessageData("st5", false, false), null, -1),
        new PhaseData((int)Phase.CloseCatList, new MessageData("st6", false, false), null, -1),
        new PhaseData((int)Phase.CaptureReady, new MessageData("st7", false, true), null, -1),
        new PhaseData((int)Phase.CaptureExecute, new MessageData("st8", false, true), null, -1),
        new PhaseData((int)Phase.ShareDescription, new MessageData("st9", true, true), null, -1),
        new PhaseData((int)Phase.SaveImage, new MessageData("st10", false, true), null, -1),
        new PhaseData((int)Phase.OpenAlbum, new MessageData("st11", false, true), null, -1),
        new PhaseData((int)Phase.AlbumDescription, new MessageData("st12", true, false), null, -1),
        new PhaseData((int)Phase.GoodLuck, new MessageData("st13", true, false), null, (int)Phase.Finish),
    };

    /// <summary>
    /// Set only by Create and cleared by Finish. IsTutorial also requires that the saved phase is
    /// not Finish.
    /// </summary>
    private static bool isTutorial = false;

    [SerializeField]
    private GameObject activObject = null;
    [SerializeField]
    private GameObject windowObject = null;
    [SerializeField]
    private GameObject nextMarkObject = null;
    [SerializeField]
    private GameObject nextTapObject = null;
    [SerializeField]
    private UnityEngine.UI.Text windowText = null;
    [SerializeField]
    private GameObject helpObject = null;
    [SerializeField]
    private UnityEngine.UI.Image helpImage = null;

    [System.Serializable]
    public class ColliderData
    {
        /// <summary>
        /// Area the tap collider is moved to in the listed phases. Show is an editor toggle that
        /// OnValidate uses to preview the area.
        /// </summary>
        public Vector2 size = new Vector2(50, 50);
        public Vector3 position;
        public List<Phase> usePhaseList;
        public bool show;
    }
    [SerializeField]
    private List<ColliderData> colliderDataList;
    [SerializeField]
    RectTransform uiCollider = null;

    [System.Serializable]
    public class FingerData
    {
        public Vector3 position;
        public float angle;
        public List<Phase> usePhaseList;
        /// <summary>
        /// Seconds after the phase starts before the finger appears.
        /// </summary>
        public float appear = 0.5f;
    }
    [SerializeField]
    private List<FingerData> fingerDataList = null;
    [SerializeField]
    private GameObject fingerObject = null;
    private bool dispFinger = false;
    private float fingerAppearCount = 0.0f;

    public static bool IsEnd
    {
        get
        {
            return SaveData.Instance.studioTutorial == (int)Phase.Finish;
        }
    }

    public static bool IsTutorial
    {
        get
        {
            return !IsEnd && isTutorial;
        }
    }

    private PhaseData GetPhaseData(int id)
    {
        for(int i = 0, iMax = PhaseDataList.Count; i < iMax; i++)
        {
            if(PhaseDataList[i].id == id)
            {
                return PhaseDataList[i];
            }
        }
        return null;
    }

    private void SetSort()
    {
        // Follows next links from the first entry: Greeting is 1, OpenCatList 2, through GoodLuck
        // 13. The walk stops because no entry exists for Finish, so GetPhaseData returns null.
        PhaseData target = PhaseDataList[0];
        int sort = 1;
        target.sort = sort;

        while ((target = GetPhaseData(target.next)) != null)
        {
            sort++;
            target.sort = sort;
        }
    }

    public  void Initialize()
    {
        // Instance is set before SetData so static calls work. SetSort must run before SetData,
        // which compares sort numbers. The rewind must run before the saved phase is applied. A
        // saved Finish makes SetData return false, so the tutorial closes.
        Instance = this;

        SetSort();
        InitiCheckTutorialPhase();

        if (SetData(SaveData.Instance.studioTutorial, true))
        {
            Create();
        }
        else
        {
            Finish();
        }
    }

    private void Update()
    {
        UpdateFinger();
    }

    private void InitiCheckTutorialPhase()
    {
        // Progress up to ShareDescription restarts at Greeting, and SaveImage through GoodLuck
        // restarts at OpenAlbum. That rewind also keeps SaveImage's reward from being paid again
        // on reload. Finish is left as is.
        switch ((Phase)SaveData.Instance.studioTutorial)
        {
            case Phase.Greeting:
            case Phase.OpenCatList:
            case Phase.SelectMongrel:
            case Phase.PlacementMongrel:
            case Phase.CloseCatIdentityWindow:
            case Phase.CloseCatList:
            case Phase.CaptureReady:
            case Phase.CaptureExecute:
            case Phase.ShareDescription:
                SaveData.Instance.studioTutorial = (int)Phase.Greeting;
                break;
            case Phase.SaveImage:
            case Phase.OpenAlbum:
            case Phase.AlbumDescription:
            case Phase.GoodLuck:
                SaveData.Instance.studioTutorial = (int)Phase.OpenAlbum;
                break;

        }
    }

    private static StudioTutorial Instance = null;
    private void Create()
    {
        isTutorial = true;
        activObject.SetActive(true);
    }

    private void Finish()
    {
        SaveData.Instance.studioTutorial = (int)Phase.Finish;
        isTutorial = false;
        activObject.SetActive(false);
        uiCollider.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false when no tutorial has been initialized, so screens can call it freely.
    /// </summary>
    public static bool SetData(Phase phase)
    {
        if(Instance == null)
        {
            return false;
        }

        return Instance.SetData((int)phase);
    }

    public bool SetData(int phase, bool initialize = false)
    {
        // Outside a running tutorial only Initialize, which passes initialize, can apply a phase.
        if (!IsTutorial && !initialize)
        {
            return false;
        }

        if (phase == (int)Phase.Finish)
        {
            Finish();
            return false;
        }

        PhaseData pData = GetPhaseData(phase);
        PhaseData currentPData = GetPhaseData(SaveData.Instance.studioTutorial);

        // Only forward moves are accepted, though phases may be skipped. From OpenAlbum (sort 11),
        // a request for CaptureExecute (sort 8) is ignored. From Greeting, CaptureExecute is
        // accepted. Initialize bypasses this, because the saved phase equals the target.
        if (pData.sort <= currentPData.sort && !initialize)
        {
            return false;
        }

        SaveData.Instance.studioTutorial = phase;

        SetMessage(pData.messageData);
        SetAction(phase);
        SetColider(phase);
        SetHelp(pData.help);
        SetFinger(phase);
        return true;
    }

    private void SetMessage(MessageData message)
    {
        bool active = message != null;

        windowObject.SetActive(active);
        nextMarkObject.SetActive(active && message.nextMark);
        nextTapObject.SetActive(active && message.nextMark);

        if (active)
        {
            windowText.text = Localization.GetText(message.textKey);

            windowObject.transform.SetLocalPositionY(message.posY);
        }
    }

    private void SetAction(int phase)
    {
        switch ((StudioTutorial.Phase)phase)
        {
            // Sets useFlag to Inventory on the cat data returned for (1, 0) when the tutorial
            // starts.
            case StudioTutorial.Phase.Greeting:
                SaveData.Instance.GetUserCatDataFromTypeSort(1, 0).useFlag = (int)UseFlag.Inventory;
                break;
            // Entering SaveImage pays the album share reward and counts it as an album share.
            case StudioTutorial.Phase.SaveImage:
                SaveData.Instance.padPoint += MstData.ShareAlbumReward;
                GetPadPointWindow.Open(MstData.ShareAlbumReward);
                SaveData.Instance.shareAlbumRewardCount++;
                break;
        }
    }

    private void SetHelp(Help help)
    {
        bool act = help != null;

        if (act)
        {
            var data = HelpWindow.GetHelp(help.category, help.page);
            act = data != null;

            if (act)
            {
                helpObject.SetActive(true);
                helpImage.sprite = HelpWindow.GetHelpSprite(data.imageId, SaveData.Instance.japanese);
            }
            else
            {
                helpObject.SetActive(false);
            }
        }
        else
        {
            helpObject.SetActive(false);
        }
    }

    public void NextPhase()
    {
        var pData = GetPhaseData(SaveData.Instance.studioTutorial);

        // The last phase's next is Finish, which has no PhaseData, so it is closed here instead of
        // going through SetData.
        if (pData.next == (int)Phase.Finish)
        {
            Finish();
            return;
        }

        SetData(pData.next);
    }

    private void OnValidate()
    {
        if(colliderDataList == null || uiCollider == null || activObject == null)
        {
            return;
        }

        // Only the first entry with show ticked is used. The flag is cleared straight away, so the
        // toggle acts like a one-shot preview button in the Inspector.
        for(int i = 0, iMax = colliderDataList.Count; i < iMax; i++)
        {
            if (colliderDataList[i].show)
            {
                colliderDataList[i].show = false;
                uiCollider.transform.SetLocalPosition(colliderDataList[i].position);
                uiCollider.sizeDelta = colliderDataList[i].size;
                uiCollider.gameObject.SetActive(true);
                activObject.SetActive(true);
                break;
            }
        }
    }

    private void SetColider(int phase)
    {
        bool usePhaseFlag = false;
        // The first entry that lists the phase wins; if none lists it, the collider is hidden.
        for(int i = 0, iMax = colliderDataList.Count; i < iMax; i++)
        {
            if (colliderDataList[i].usePhaseList.Contains((Phase)phase))
            {
                uiCollider.transform.SetLocalPosition(colliderDataList[i].position);
                uiCollider.sizeDelta = colliderDataList[i].size;
                uiCollider.gameObject.SetActive(true);
                usePhaseFlag = true;
                break;
            }
        }

        if (!usePhaseFlag)
        {
            uiCollider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Copies the collider's current position and size into a new entry, so an area laid out in the
    /// editor can be saved.
    /// </summary>
    [ContextMenu("AddColliderData")]
    private void AddColliderData()
    {
        if (uiCollider == null)
        {
            return;
        }

        ColliderData data = new ColliderData();
        data.position = uiCollider.localPosition;
        data.size = uiCollider.sizeDelta;

        if (colliderDataList == null)
        {
            colliderDataList = new List<ColliderData>();
        }

        colliderDataList.Add(data);
    }

    private void SetFinger(int phase)
    {
        // Hidden first, and UpdateFinger shows it after the entry's appear delay. Phases with no
        // entry leave dispFinger false, so it stays hidden.
        fingerObject.SetActive(false);

        dispFinger = false;
        for (int i = 0, iMax = fingerDataList.Count; i < iMax; i++)
        {
            if (fingerDataList[i].usePhaseList.Contains((Phase)phase))
            {
                fingerObject.transform.SetLocalPosition(fingerDataList[i].position);
                fingerObject.transform.SetLocalEulerAnglesZ(fingerDataList[i].angle);
                fingerAppearCount = fingerDataList[i].appear;
                dispFinger = true;
                break;
            }
        }
    }

    private void UpdateFinger()
    {
        // Once the finger is visible this returns early, so the countdown runs only once per
        // phase.
        if (!dispFinger || fingerObject.activeSelf)
        {
            return;
        }

        fingerAppearCount -= Time.deltaTime;
        if (fingerAppearCount <= 0)
        {
            fingerObject.SetActive(true);
            // The two moves cancel out, leaving the position set by SetFinger.
            fingerObject.transform.AddLocalPositionX(1.0f);
            fingerObject.transform.AddLocalPositionX(-1.0f);
        }
    }

    [ContextMenu("AddFingerData")]
    private void AddFingerData()
    {
        if (fingerObject == null)
        {
            return;
        }

        // Stores the finger's current position and Z angle; appear keeps its default of 0.5
        // seconds.
        FingerData data = new FingerData();
        data.position = fingerObject.transform.localPosition;
        data.angle = fingerObject.transform.localEulerAngles.z;

        if (fingerDataList == null)
        {
            fingerDataList = new List<FingerData>();
        }

        fingerDataList.Add(data);
    }
}
