/*
 * Runs the contest tutorial as a chain of phases. PhaseDataList gives each phase a message, an
 * optional help image and the phase that follows; SetSort numbers that chain so SetData can refuse
 * moves that go backwards. Each accepted phase is saved to SaveData.contestTutorial. SetData then
 * shows the phase's message and help, opens the review window where needed, and places the
 * uiCollider rectangle and the pointing finger from inspector-set lists. Other screens advance the
 * tutorial through the static SetData, which does nothing until Initialize has registered an
 * instance. NextPhase follows the chain until it reaches Finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContestTutorial : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize; while it is null the static SetData returns false. Only the most recently
    /// initialized component is reached.
    /// </summary>
    static ContestTutorial Instance = null;
    public static bool IsEnd { get { return SaveData.Instance.contestTutorial == (int)Phase.Finish; } }
    /// <summary>
    /// Needs both a saved value other than Finish and the static flag set by Create; Finish clears
    /// the flag.
    /// </summary>
    public static bool IsTutorial { get { return !IsEnd && isTutorial; } }
    static bool isTutorial = false;

    [SerializeField]
    GameObject activObject;

    [SerializeField]
    ScrollRect stageScroll;
    [SerializeField]
    ScrollRect friendScroll;

    [SerializeField]
    GameObject windowObject;
    [SerializeField]
    GameObject nextMarkObject;
    [SerializeField]
    GameObject nextTapObject;
    [SerializeField]
    Text windowText;

    [SerializeField]
    Window reviewWindow;

    [SerializeField]
    GameObject helpObject;
    [SerializeField]
    Image helpImage;

    [SerializeField]
    List<ColliderData> colliderDataList;
    [SerializeField]
    RectTransform uiCollider;

    [SerializeField]
    List<FingerData> fingerDataList;
    [SerializeField]
    GameObject fingerObject;
    bool dispFinger;
    float fingerAppearCount;

    /// <summary>
    /// The order of this list does not decide play order: SetSort follows each entry's next id,
    /// starting from the first entry. Entries that omit next continue to the enum value after their
    /// own id.
    /// </summary>
    readonly List<PhaseData> PhaseDataList = new List<PhaseData>() {
        new PhaseData((int)Phase.Greeting, new MessageData("ct1", true, true), null, (int)Phase.SelectStage),
        new PhaseData((int)Phase.SelectStage, new MessageData("ct2", false, false), null),

        new PhaseData((int)Phase.ElementHelp, null, new Help(17, 1)),

        new PhaseData((int)Phase.OpenFriend, new MessageData("ct3", false, true), null), 
        new PhaseData((int)Phase.SelectFriend, new MessageData("ct4", false, false), null), 

        new PhaseData((int)Phase.GoContestStage, new MessageData("ct5", false, true), null),
        new PhaseData((int)Phase.StartContest, new MessageData("ct6", true, true), null),

        new PhaseData((int)Phase.Description, new MessageData("ct7", true, true), null),

        new PhaseData((int)Phase.PushRecommend, new MessageData("ct8", false, true), null),
        new PhaseData((int)Phase.ExecuteRecommend, new MessageData("ct9", false, true), null),
        new PhaseData((int)Phase.FinishRecommend, new MessageData("ct10", true, true), null),

        new PhaseData((int)Phase.ClickOK, new MessageData("ct11", false, true), null),
        new PhaseData((int)Phase.CaptureExecute, new MessageData("ct12", false, true), null),
        new PhaseData((int)Phase.CaptureDescription, new MessageData("ct13", true, true), null),

        new PhaseData((int)Phase.StartResult, new MessageData("ct14", false, true), null),

        new PhaseData((int)Phase.None1, null, null),
        new PhaseData((int)Phase.CatCharm, new MessageData("ct15", false, -220), null),

        new PhaseData((int)Phase.None2, null, null),
        new PhaseData((int)Phase.FriendCharm, new MessageData("ct16", false, -220), null),

        new PhaseData((int)Phase.None3, null, null),
        new PhaseData((int)Phase.ToyCharm, new MessageData("ct17", false, -220), null),

        new PhaseData((int)Phase.None4, null, null),
        new PhaseData((int)Phase.InteriorCharm, new MessageData("ct18", false, -220), null),

        new PhaseData((int)Phase.None5, null, null),
        new PhaseData((int)Phase.TotalCharm, new MessageData("ct19", true, -220), null),

        new PhaseData((int)Phase.OpenReview, null, null, (int)Phase.Finish),
    };

    public class PhaseData
    {
        public int id;
        public MessageData messageData;
        public Help help;
        public int next;
        /// <summary>
        /// Position in the chain counted from Greeting, set by SetSort; SetData compares it to stop
        /// the tutorial from going back.
        /// </summary>
        public int sort;

        public PhaseData(int id, MessageData messageData, Help help, int next = -1)
        {
            this.id = id;
            this.messageData = messageData;
            this.help = help;

            // -1 means the enum member right after id, e.g. SelectStage (2) continues to
            // ElementHelp (3).
            if (next == -1)
            {
                this.next = id + 1;
            }
            else
            {
                this.next = next;
            }
        }
    }

    /// <summary>
    /// Finish sits at 1, right after Greeting, so the id + 1 default never reaches it. Only
    /// Greeting and OpenReview name their next phase explicitly.
    /// </summary>
    public enum Phase
    {
        Greeting,
        Finish,
        SelectStage,
        ElementHelp,

        OpenFriend,
        SelectFriend,
        
        GoContestStage,
        StartContest,
        Description,

        PushRecommend,
        ExecuteRecommend,
        FinishRecommend,

        ClickOK,
        CaptureExecute,
        CaptureDescription,

        StartResult,

        None1,
        CatCharm,
        None2,
        FriendCharm,
        None3,
        ToyCharm,
        None4,
        InteriorCharm,
        None5,
        TotalCharm,
        OpenReview,
    }

    public class MessageData
    {
        public string textKey;
        public bool nextMark;
        public float posY;
        /// <summary>
        /// Local Y of the message window for the bool constructor: 270 at the top, -270 at the
        /// bottom. The charm phases pass -220 directly.
        /// </summary>
        const float posTop = 270;
        const float posBottom = -270;
        public MessageData(string textKey, bool nextMark, bool isPosTop)
        {
            this.textKey = textKey;
            this.nextMark = nextMark;
            this.posY = (isPosTop) ? posTop : posBottom;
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

    [System.Serializable]
    public class ColliderData
    {
        public Vector3 position;
        public Vector2 size = new Vector2(50, 50);
        public List<Phase> usePhaseList;
        public bool show;

        public ColliderData() { }
    }

    [System.Serializable]
    public class FingerData
    {
        public Vector3 position;
        public float angle;
        public float appear = 0.5f;
        public List<Phase> usePhaseList;
        public FingerData() { }
    }

    /// <summary>
    /// Linear search by id. It returns null when no entry matches, which is the case for Finish.
    /// </summary>
    PhaseData GetPhaseData(int id)
    {
        for (int i = 0, imax = PhaseDataList.Count; i < imax; ++i)
        {
            if (PhaseDataList[i].id == id)
            {
                return PhaseDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the chain from the first entry: Greeting gets 1, SelectStage 2, ElementHelp 3, and so
    /// on up to OpenReview at 26. The walk stops when the next id (Finish) has no entry.
    /// </summary>
    void SetSort()
    {
        var data = PhaseDataList[0];
        int sort = 1;
        data.sort = sort;
        while (true)
        {
            data = GetPhaseData(data.next);
            if (data == null)
            {
                break;
            }
            sort ++;
            data.sort = sort;
        }
    }

    /// <summary>
    /// Order matters: Instance and the sort values must exist before SetData runs, and the saved
    /// phase is normalized first. A save of Finish ends the tutorial here; otherwise Create
    /// activates the tutorial UI.
    /// </summary>
    public void Initialize()
    {
        Instance = this;
        SetSort();
        InitiCheckTutorialPhase();
        if (SetData(SaveData.Instance.contestTutorial, true))
        {
            Create();
        }
        else
        {
            Finish();
        }
    }

    void Update()
    {
        UpdateFinger();
    }

    /// <summary>
    /// Initializeで、チュートリアルを開始するかを判定する
    /// </summary>
    void InitiCheckTutorialPhase()
    {
        // Progress is not resumed part-way. A save before the result charm phases restarts from
        // Greeting, and one at None1 or later counts as finished. Finish itself matches no case
        // and is left as is.
        switch ((Phase)SaveData.Instance.contestTutorial)
        {
            case Phase.Greeting:
            case Phase.SelectStage:
            case Phase.ElementHelp:
            case Phase.OpenFriend:
            case Phase.SelectFriend:
            case Phase.GoContestStage:
            case Phase.StartContest:
            case Phase.Description:
            case Phase.PushRecommend:
            case Phase.ExecuteRecommend:
            case Phase.FinishRecommend:
            case Phase.ClickOK:
            case Phase.CaptureExecute:
            case Phase.CaptureDescription:
            case Phase.StartResult:

                SaveData.Instance.contestTutorial = (int)Phase.Greeting;

                break;

            case Phase.None1:
            case Phase.CatCharm:
            case Phase.None2:
            case Phase.FriendCharm:
            case Phase.None3:
            case Phase.ToyCharm:
            case Phase.None4:
            case Phase.InteriorCharm:
            case Phase.None5:
            case Phase.TotalCharm:
            case Phase.OpenReview:

                SaveData.Instance.contestTutorial = (int)Phase.Finish;

                break;
        }
    }

    /// <summary>
    /// 役割を担わせる、初回のみ
    /// </summary>
    void Create()
    {
        isTutorial = true;
        activObject.SetActive(true);
        if (stageScroll != null)
        {
            stageScroll.enabled = false;
        }

        if (friendScroll != null)
        {
            friendScroll.enabled = false;
        }
    }

    /// <summary>
    /// チュートリアル終了時
    /// </summary>
    void Finish()
    {
        SaveData.Instance.contestTutorial = (int)Phase.Finish;
        isTutorial = false;
        activObject.SetActive(false);

        uiCollider.gameObject.SetActive(false);
        if (stageScroll != null)
        {
            stageScroll.enabled = true;
        }

        if (friendScroll != null)
        {
            friendScroll.enabled = true;
        }
    }

    public static bool SetData(Phase phase)
    {
        if (Instance == null) return false;
        return Instance.SetData((int)phase);
    }

    public bool SetData(int phase, bool initialize = false)
    {
        // Outside a running tutorial, only the initialize call from Initialize gets through.
        if (!IsTutorial && !initialize) return false;

        if (phase == (int)Phase.Finish)
        {
            Finish();
            return false;
        }

        var phaseData = GetPhaseData(phase);
        var prevPhaseData = GetPhaseData(SaveData.Instance.contestTutorial);
        // Rejects a phase at or before the saved one. E.g. a request for StartContest (sort 7)
        // while CaptureExecute (sort 13) is saved returns false. The initialize call skips this
        // check so the normalized save can be applied.
        if (phaseData.sort <= prevPhaseData.sort && !initialize)
        {
            return false;
        }

        // Saved before the UI is updated, so NextPhase and later checks read this phase.
        SaveData.Instance.contestTutorial = phase;

        SetMessage(phaseData.messageData);
        SetAction(phase);
        SetColider(phase);

        SetHelp(phaseData.help);

        SetFinger(phase);
        return true;
    }

    void SetMessage(MessageData message)
    {
        bool active = (message != null);
        windowObject.SetActive(active);
        // Both next-tap indicators follow nextMark. A null message hides the whole window, as for
        // ElementHelp and the None phases.
        nextMarkObject.SetActive(active && message.nextMark);
        nextTapObject.SetActive(active && message.nextMark);

        if (active)
        {
            windowText.text = Localization.GetText(message.textKey);
            windowObject.transform.SetLocalPositionY(message.posY);
        }
    }

    void SetAction(int phase)
    {
        switch ((Phase)phase)
        {
            // OpenReview is the only phase that does anything beyond the shared message, help,
            // collider and finger setup.
            case Phase.OpenReview:
                reviewWindow.openFlag = true;
                break;
        }
    }

    void SetHelp(Help help)
    {
        bool active = (help != null);
        if (!active)
        {
            helpObject.SetActive(false);
            return;
        }

        // The help image shows only if a Help entry is set and HelpWindow finds that category and
        // page; otherwise it is hidden.
        var data = HelpWindow.GetHelp(help.category, help.page);
        active = (data != null);
        if (!active)
        {
            helpObject.SetActive(false);
            return;
        }

        helpObject.SetActive(true);
        helpImage.sprite = HelpWindow.GetHelpSprite(data.imageId, SaveData.Instance.japanese);
    }

    public void NextPhase()
    {
        var data = GetPhaseData(SaveData.Instance.contestTutorial);
        // Reaching Finish ends the tutorial directly instead of going through SetData.
        if (data.next == (int)Phase.Finish)
        {
            Finish();
            return;
        }
        // Goes through the sort check, so it only ever moves forward.
        SetData(data.next);
    }

    void OnValidate()
    {
        // Editor preview: ticking show on an entry places uiCollider at that entry and then
        // unticks it. Only the first ticked entry is used per validation.
        if (colliderDataList == null || uiCollider == null || activObject == null) return;

        for (int i = 0, imax = colliderDataList.Count; i < imax; ++i)
        {
            if (colliderDataList[i].show)
            {
                colliderDataList[i].show = false;
                uiCollider.transform.SetLocalPosition(colliderDataList[i].position);
                uiCollider.sizeDelta = colliderDataList[i].size;
                uiCollider.gameObject.SetActive(true);
                activObject.SetActive(true);
                return;
            }
        }
    }

    void SetColider(int phase)
    {
        bool isUsePhase = false;
        for (int i = 0, imax = colliderDataList.Count; i < imax; ++i)
        {
            // The first entry that lists the phase wins; if no entry lists it, the collider is
            // hidden.
            if (colliderDataList[i].usePhaseList.Contains((Phase)phase))
            {
                uiCollider.transform.SetLocalPosition(colliderDataList[i].position);
                uiCollider.sizeDelta = colliderDataList[i].size;
                uiCollider.gameObject.SetActive(true);
                isUsePhase = true;
                break;
            }
        }

        if (!isUsePhase)
        {
            uiCollider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Inspector context menu item that appends the collider's current position and size as a new
    /// entry, without any phases.
    /// </summary>
    [ContextMenu("AddColliderData")]
    void AddColliderData()
    {
        if (uiCollider == null) return;

        var cd = new ColliderData();
        cd.position = uiCollider.localPosition;
        cd.size = uiCollider.sizeDelta;

        if (colliderDataList == null)
        {
            colliderDataList = new List<ColliderData>();
        }
        colliderDataList.Add(cd);
    }

    void SetFinger(int phase)
    {
        // The finger is hidden on every phase change. For a matching phase, UpdateFinger shows it
        // again after that entry's appear delay.
        fingerObject.SetActive(false);
        dispFinger = false;
        for (int i = 0, imax = fingerDataList.Count; i < imax; ++i)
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

    void UpdateFinger()
    {
        // Counts down only while a finger is pending and not yet shown. E.g. with appear 0.5 the
        // finger shows on the first frame after half a second.
        if (!dispFinger || fingerObject.activeSelf) return;

        fingerAppearCount -= Time.deltaTime;

        if (fingerAppearCount <= 0)
        {
            fingerObject.SetActive(true);
            // The +1 and -1 nudges leave the finger's position where it was.
            fingerObject.transform.AddLocalPositionX(1f);
            fingerObject.transform.AddLocalPositionX(-1f);//アニメーションの都合上マイナスは-2にすると残像が残る
        }
    }

    /// <summary>
    /// 指位置の保存
    /// </summary>
    [ContextMenu("AddFingerData")]
    void AddFingerData()
    {
        if (fingerObject == null) return;

        var fd = new FingerData();
        // Records the finger's current position and Z angle as a new entry, without any phases.
        fd.position = fingerObject.transform.localPosition;
        fd.angle = fingerObject.transform.localEulerAngles.z;

        if (fingerDataList == null)
        {
            fingerDataList = new List<FingerData>();
        }
        fingerDataList.Add(fd);
    }
}
