/*
 * Runs the video-reward prize wheel. Update shows the countdown to the next spin and the diamond
 * price to skip it. While a spin is active, it also turns the board each frame, finds the slice
 * under the pointer and slows the board down. The flow is StartVideo, then UnityAdsResult and
 * TouchStart, which open the window and call CreateTarget to lay out one slice per prize and drop
 * the parts in. CatStart picks the prize and the stop distance, and once the speed reaches zero
 * EnterItem shows and grants the item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RouletteManager : MonoBehaviour
{

	public CatManager catIconSprite;
	public Window getItemWindow;
	public Image getItemSprite;
	public Text getItemNumLabel;
	public Button startButton;
	public GameObject baloon;
	public Text baloonLabel;
	public RouletteTarget targetBase;
	public Image finger;
	public GameObject board;
	public static string RoulettePrize;
	public float rotSpeed = 20f;
	public float rotSpeedBuff = 20f;
	public float minusSpeed = -0.1f;
	public float rotFrame = 300f;
	public float fingerTime = 0.2f;
	public float fingerMove = 25f;
	public float timeMin = 0.05f;
	public float moveMin = 10f;
	public int targetNo = 0;
	public int prizeNo = 0;
	public float randomPercentage = 0;
	public float rotPrizeZ = 0;
	public float rotTotal = 0;
	public bool minusStart = false;
	public float fingerRotZ;
	public bool RouletteFlag = false;
	public const string AndroidURL = "http://app.example/android";
	public const string iOSURL = "https://app.example/ios";
	/// <summary>
	/// Setting this to true fixes the braking rate: minusSpeed = -rotSpeed / rotFrame, and
	/// rotSpeedBuff keeps the starting speed. With 20 and 300, the speed falls by about 0.067 per
	/// frame and reaches zero 300 frames after braking starts. Writing RouletteFlag directly skips
	/// this.
	/// </summary>
	public bool rouletteFlag
	{
		get { return RouletteFlag; }
		set
		{
			RouletteFlag = value;
			if(value)
			{
				minusSpeed = -rotSpeed / rotFrame;
				rotSpeedBuff = rotSpeed;
			}
		}
	}
	public List<GachaManager.GachaData> categoryList = new List<GachaManager.GachaData>();
	public List<RouletteTarget> targetList = new List<RouletteTarget>();
	public bool rouletteOkFlag = false;
	public bool createFlag = false;
	[SerializeField] Color frameColor1 = Color.white;
	[SerializeField] Color frameColor2 = Color.white;
	private Vector3 pos;
	public float distance = 65f;
	private Vector3 rot;
	private const float FallTime = 2f;
	private const float FallTop = 400f;
	private const float FallDelay = 0.1f;
	private int fallCount = 0;

	Vector3 board3DRot = new Vector3(66f, 0f, 0f);
	Vector3 cat3DPos = new Vector3(0f, -62f, -1000f);
	Vector3 cat2DPos = new Vector3(0f, -145f, -1000f);
	Vector3 finger3DPos = new Vector3(-6f, 60f, 0f);
	Vector3 finger2DPos = new Vector3(-6f, 220f, 0f);
	Vector3 baloon3DPos = new Vector3(0f, -155f, 0f);
	Vector3 baloon2DPos = new Vector3(0f, -250f, 0f);
	Color halfAlpha = new Color(1f, 1f, 1f, 0.5f);

	[SerializeField] List<Image> halfAlphaSpriteList = new List<Image>();

	public Window rouletteWindow;
	public GameObject rouletteButtonObject;
	[SerializeField] Button yesButton;
	[SerializeField] GameObject[] timeObjects;
	[SerializeField] Text[] timeLabels;
	[SerializeField] GameObject readyObject;
	[SerializeField] Window shorterWindow;
	[SerializeField] GameObject shorterButtonObject;
	[SerializeField] Text shorterPayNumLabel;
	public Window loginWindow;
	/// <summary>
	/// UnityAdsOK is set by UnityAdsResult and consumed by TouchStart, so one finished video allows
	/// one spin. AnimationNow stays true from TouchStart until GetItem and freezes the countdown
	/// display meanwhile.
	/// </summary>
	private static bool UnityAdsOK = false;
	public static bool AnimationNow = false;

	/// <summary>
	/// When true, every slice gets the same share whatever its weight; otherwise weight / 100 is
	/// used as the slice's fraction of the wheel.
	/// </summary>
	public static bool DispPercentageEqualFlag = true;

	void Start()
	{
	}

	[SerializeField] LackWindow lackWindow;
	/// <summary>
	/// This is the price Update last computed while the skip button was showing; ClickOk charges
	/// exactly this value.
	/// </summary>
	int payValue;

	public static bool RouletteVideoActive()
	{
		if(SaveData.Instance == null)
		{
			return false;
		}

		// Returns false before SaveData exists; otherwise it needs both GachaManager.IsRoulette
		// and a ready video.
		return GachaManager.IsRoulette && MainManager.Instance.VideoReadey();
	}

	void Update()
	{

		baloon.SetActive(!rouletteFlag && rouletteOkFlag);

		if (rouletteButtonObject.activeSelf && !AnimationNow)
		{
			// The timer counts seconds; zero or less means a spin is available.
			float leftTime = SaveData.Instance.rouletteVideoTimer;
			bool isReady = leftTime <= 0f;

			if(timeObjects != null)
			{
				for(int i = 0, max = timeObjects.Length; i < max; i++)
				{
					timeObjects[i].SetActive(!isReady);
				}
			}

			if (readyObject != null)
			{
				readyObject.SetActive(isReady);
			}
				
			if(!isReady && timeLabels != null)
			{
				// For example, 3725 seconds becomes "01:02:05".
				string timeText = ((int)(leftTime / 60f / 60f)%60).ToString("00") + ":" + ((int)(leftTime / 60f) % 60).ToString("00") + ":" + ((int)leftTime % 60).ToString("00");
				for (int i = 0, max = timeLabels.Length; i < max; i++)
                {
					timeLabels[i].text = timeText;
                }
			}

			for(int i = 0, max = halfAlphaSpriteList.Count; i < max; i++)
			{
				if (halfAlphaSpriteList[i] == null)
				{
					continue;
				}
				halfAlphaSpriteList[i].color = isReady ? Color.white: halfAlpha;
			}

			if ( yesButton != null)
			{
				yesButton.interactable = isReady;
			}

			if(shorterButtonObject != null)
			{
				// Skipping is offered only when rouletteVideoShorter is 0. ClickOk sets it to 2
				// and each TouchStart spin lowers it by one, so the button stays hidden for the
				// next two spins.
				shorterButtonObject.SetActive(!isReady && SaveData.Instance.rouletteVideoShorter == 0);
				if (shorterButtonObject.activeSelf) 
				{
					payValue = MstData.GetRouletteSkipDiamondNum((int)leftTime);
					if (payValue < 0)
					{
						payValue = 0;
					}
					shorterPayNumLabel.text = payValue.ToString();
				}
            }

			// When the timer runs out, an open skip window closes itself.
			if (isReady && shorterWindow != null && shorterWindow.openFlag)
			{
				shorterWindow.openFlag = false;
			}
		}

		if (startButton != null)
		{
			startButton.interactable = !rouletteFlag && rouletteOkFlag;
		}

		if (!rouletteFlag)
		{
			return;
		}

		// Turning toward Vector3.back lowers the z angle, which wraps around, while rotTotal keeps
		// adding the positive distance travelled.
		board.transform.localEulerAngles += Vector3.back * rotSpeed;
		rotTotal += rotSpeed;

		// The angle is truncated to one decimal, and 0 is read as 360, so per = 1 - degree / 360
		// stays within 0..1. With 4 equal slices, a z of 270 gives per 0.25, which fits both slice
		// 0 and slice 1 because both bounds are inclusive; the later index wins.
		double degree = ToRoundDown(board.transform.localEulerAngles.z, 1);
		if (degree == 0)
			degree = 360;
		float low = 0f;
		float high = 0f;
		double per = 1d - degree / 360;
		float equalPercentage = GetEqualPercentage(1);
		int prevTargetNo = targetNo;
		for (int i = 0, max = categoryList.Count; i < max; i++)
		{
			if (categoryList[i] == null)
			{
				continue;
			}
			low = high;
			if(DispPercentageEqualFlag)
			{
				high += equalPercentage;

			}
			else
			{
				high += categoryList[i].weight / 100f;

			}
			// The last slice always ends at 1, so weights that don't add up exactly leave no gap.
			if(i == max - 1)
			{
				high = 1;
			}
			if (per >= low && per <= high)
			{
				targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale * 1.5f;
				targetNo = i;
			}
			else
			{
				targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
			}
		}

		// Braking starts once rotTotal passes rotPrizeZ. On that first frame the board takes one
		// extra step of rotSpeed minus the overshoot; with rotSpeed 20, rotTotal 310 and rotPrizeZ
		// 300, that is 10 more degrees.
		if (rotTotal >= rotPrizeZ)
		{
			if (minusStart == false)
			{
				minusStart = true;
				board.transform.localEulerAngles += Vector3.back * (rotSpeed - (rotTotal - rotPrizeZ));
			}
			rotSpeed += minusSpeed;
		}

		if(rotSpeed <= 0f)
		{
			// At the stop, z is snapped to the truncated degree, so the board rests on the same
			// angle used to pick targetNo.
			rouletteFlag = false;
			rouletteOkFlag = false;
			rot = board.transform.localEulerAngles;
			rot.z = (float)degree;
			board.transform.localEulerAngles = rot;
			if (catIconSprite != null)
			{
				catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
			}
			EnterItem();
		}
		else if (catIconSprite != null && catIconSprite.motionType == CatManager.MotionType.Run && rotSpeed <= rotSpeedBuff / 3)
		{
			catIconSprite.ChangeMotion(CatManager.MotionType.Walk);
			catIconSprite.SetDirection(1);
		}

		// The pointer kicks each time the slice changes, by fingerMove / speed degrees over
		// fingerTime / speed seconds, with floors at moveMin and timeMin. At speed 20 that is 1.25
		// degrees, raised to 10, over 0.01 s, raised to 0.05. Below speed 1 the kick is 25 degrees
		// over 0.2 s.
		if (targetNo != prevTargetNo)
		{
			float fingerSpeed = rotSpeed < 1 ? 1 : rotSpeed;
			float fingerD = fingerMove / (fingerSpeed);
			float fingerS = fingerTime / (fingerSpeed);
			if (fingerS < timeMin)
			{
				fingerS = timeMin;
			}
			if (fingerD < moveMin)
			{
				fingerD = moveMin;
			}
			iTween.RotateTo(finger.gameObject, iTween.Hash("z", fingerRotZ + fingerD, "islocal", true, "time", fingerS, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "ReturnFinger"));
		}
	}

	/// <summary>
	/// With 4 slices, an input of 1 gives 0.25 and an input of 100 gives 25; the input is returned
	/// unchanged when the flag is off or the list is empty.
	/// </summary>
	private float GetEqualPercentage(float defaultValue)
	{
		float percentage = defaultValue;
		if(DispPercentageEqualFlag && categoryList != null && categoryList.Count > 0)
		{
			percentage /= categoryList.Count;
		}
		return percentage;
	}

	/// <summary>
	/// iTween calls this by name through oncomplete, so renaming it breaks the pointer's return to
	/// fingerRotZ.
	/// </summary>
	private void ReturnFinger()
	{
		float fingerSpeed = rotSpeed < 1 ? 1 : rotSpeed;
		float fingerS = fingerTime / (fingerSpeed);
		if (fingerS < timeMin)
		{
			fingerS = timeMin;
		}
		iTween.RotateTo(finger.gameObject, iTween.Hash("z", fingerRotZ, "islocal", true, "time", fingerS, "easetype", iTween.EaseType.easeOutBack));
	}

	private void OnValidate()
	{
		// Assigning the property again reruns its setter, so braking is recomputed after inspector
		// edits during a spin.
		if (rouletteFlag && rotSpeed > 0f)
		{
			rouletteFlag = true;
		}
	}

	private void GetItem()
	{
		BuyManager.AddItem((BuyManager.Category)categoryList[targetNo].item_category, categoryList[targetNo].item_id, categoryList[targetNo].item_volume);
		// The timer is reset in seconds; RouletteTime, 28800, shows as "08:00:00".
		SaveData.Instance.rouletteVideoTimer = MstData.RouletteTime;
		BuyManager.SendHst(1000, categoryList[targetNo].id, categoryList[targetNo].weight, categoryList[targetNo].piece_id, categoryList[targetNo].piece_weight, 0, categoryList[targetNo].item_category, categoryList[targetNo].item_id, categoryList[targetNo].item_volume);
		AnimationNow = false;
	}

	public static double ToRoundDown(double dValue, int iDigits)
	{
		double dCoef = System.Math.Pow(10, iDigits);

		// Truncates toward zero at the given number of digits: (123.456, 1) gives 123.4, and
		// (-1.25, 1) gives -1.2.
		return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
							System.Math.Ceiling(dValue * dCoef) / dCoef;
	}

	public void EndAnime()
	{
		rouletteWindow.openFlag = false;
		getItemWindow.openFlag = false;
	}

	public void CreateTarget(int rouletteNum)
	{
		createFlag = false;
		if (!createFlag)
		{
			createFlag = true;

			RouletteTarget target = null;
			targetBase.gameObject.SetActive(true);
			fallCount = 0;
			// The pointer's current angle becomes the rest angle that every pointer tween returns
			// to.
			fingerRotZ = finger.transform.localEulerAngles.z;
			for (int i = 0; i < targetList.Count; i++)
			{
				// Earlier slices are destroyed before the list is rebuilt from the category list
				// for this roulette number.
				GameObject.Destroy(targetList[i].gameObject);
			}
			targetList.Clear();

			categoryList = GachaManager.GetCategoryList(rouletteNum);
			float low = 0f;
			float high = 0f;
			float equalPercentage = GetEqualPercentage(1);
			double iconAngle = 0;
			for (int i = 0, max = categoryList.Count; i < max; i++)
			{
				if (categoryList[i] == null)
				{
					continue;
				}
				target = Object.Instantiate(targetBase);
				target.transform.parent = targetBase.transform.parent;
				target.transform.localPosition = targetBase.transform.localPosition;
				target.transform.localScale = targetBase.transform.localScale;
				target.transform.localEulerAngles = targetBase.transform.localEulerAngles;
				// Each new slice moves to the first sibling slot and is drawn beneath the earlier
				// ones. Its fill covers everything up to its own upper bound, so only its own band
				// stays visible.
				target.transform.SetAsFirstSibling();
				low = high;
				if (DispPercentageEqualFlag)
				{
					high += equalPercentage;

				}
				else
				{
					high += categoryList[i].weight / 100f;
				}
				if (i == max - 1)
				{
					high = 1;
				}
				target.itemSprite.sprite = BuyManager.GetSprite((BuyManager.Category)categoryList[i].item_category, categoryList[i].item_id);
				// The fill is the running upper bound, not the slice width; 4 equal slices fill
				// 0.25, 0.5, 0.75 and 1.
				target.frameSprite.fillAmount = high;
				if (i % 2 == 1)
				{
					target.frameSprite.color = frameColor1;
				}
				else
				{
					target.frameSprite.color = frameColor2;
				}
				target.itemNum.text = (categoryList[i].item_volume > 0 ? "x" + categoryList[i].item_volume : string.Empty);

				// The icon sits at the middle of its slice, with the angle turned by 90 degrees.
				// The first of 4 equal slices has a middle of 0.125, giving 135 degrees, so the
				// icon lands near (-46, 46) at distance 65.
				iconAngle = (3.141592653589793 * (360 * (low + (high - low) / 2) + 90) / 180);
				pos.x = (float)System.Math.Cos(iconAngle) * distance;
				pos.y = (float)System.Math.Sin(iconAngle) * distance;
				pos.z = 0;

				target.itemObject.gameObject.transform.localPosition = pos;
				target.gameObject.SetActive(true);
				target.canvas.sortingOrder = 1;
				targetList.Add(target);
			}

			targetBase.gameObject.SetActive(false);
		}

		for (int i = 0, max = targetList.Count; i < max; i++)
		{
			if (targetList[i] == null)
			{
				continue;
			}
			// Icons and counts drop one after another, each 0.1 s after the last, while the board,
			// pointer and cat fall at once.
			FallTween(targetList[i].itemSprite.gameObject, (i + 1) * RouletteManager.FallDelay, iTween.EaseType.easeOutBounce);
			FallTween(targetList[i].itemNum.gameObject, (i + 1) * RouletteManager.FallDelay, iTween.EaseType.easeOutBounce);
		}

		FallTween(board.gameObject, 0, iTween.EaseType.easeOutBack);
		FallTween(finger.gameObject, 0, iTween.EaseType.easeOutBack);
		if (catIconSprite != null)
		{
			FallTween(catIconSprite.transform.parent.gameObject, 0, iTween.EaseType.easeOutBack);
			catIconSprite.catSprite.sortingOrder = 2;

			// Cats whose useFlag is -2 are skipped, and at least one other cat must exist for the
			// random pick to find an entry.
			List<UserCatData> userCatList = new List<UserCatData>();
			for(int i = 0, max = SaveData.Instance.UserCat.data.Count; i < max; i++)
			{
				if(SaveData.Instance.UserCat.data[i].useFlag != (int)UseFlag.Relinquish)
				{
					userCatList.Add(SaveData.Instance.UserCat.data[i]);
				}
			}

			catIconSprite.Initialize(userCatList[Random.Range(0, userCatList.Count)]);
			catIconSprite.SetDefaultScale();
			catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
		}

		for (int i = 0, max = targetList.Count; i < max; i++)
		{
			if (targetList[i] == null)
			{
				continue;
			}
			targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
		}
	}

	private void FallTween(GameObject target, float delay, iTween.EaseType easeType)
	{
		// Each running fall tween is counted, and FallTweenEnd counts it off.
		fallCount++;
		float endY = target.transform.localPosition.y;
		pos = target.transform.localPosition;
		pos.y = RouletteManager.FallTop;
		target.transform.localPosition = pos;
		iTween.MoveTo(target, iTween.Hash("y", endY, "islocal", true, "time", RouletteManager.FallTime, "delay", delay, "easetype", easeType, "oncompletetarget", base.gameObject, "oncomplete", "FallTweenEnd"));
	}

	private void FallTweenEnd()
	{
		fallCount--;
		if (fallCount <= 0)
		{
			// Only after every fall finishes is the wheel marked ready, which enables the start
			// button and the balloon.
			rouletteOkFlag = true;
		}
	}
	public void CatStart()
	{
		if (catIconSprite != null)
		{
			catIconSprite.ChangeMotion(CatManager.MotionType.Run);
			catIconSprite.SetDirection(1);
		}

		rotSpeed = 20f;
		rouletteFlag = true;
		// The start speed is fixed at 20, and the property setter derives braking from it.
		randomPercentage = Random.value * 100;
		float equalPercentage = GetEqualPercentage(100);
		int weightId = GachaManager.GetWeightId(categoryList);
		// The stop distance lands at a random point inside the chosen slot. With 4 slots, weightId
		// 2 and a random value of 0.4, it is 50 + 10 = 60, which becomes 216 degrees; the 230
		// offset and the current angle are then added.
		rotPrizeZ = weightId * equalPercentage + Random.value * equalPercentage;
		rotPrizeZ *= 360f / 100;
		prizeNo = weightId;
		rotPrizeZ += 230 + board.transform.localEulerAngles.z;
		rotTotal = 0;
		minusStart = false;
	}

	/// <summary>
	/// Static, so the 2D or 3D choice is shared by every instance and outlives this one.
	/// </summary>
	static bool board3DFlag = true;

	private void Change3D()
	{
		board3DFlag = !board3DFlag;
		if (board3DFlag)
		{
			board.transform.eulerAngles = board3DRot;
			finger.transform.localPosition = finger3DPos;
			baloon.transform.localPosition = baloon3DPos;
			if (catIconSprite != null)
			{
				catIconSprite.transform.parent.transform.localPosition = cat3DPos;
			}
		}
		else
		{
			board.transform.eulerAngles = Vector3.zero;
			finger.transform.localPosition = finger2DPos;
			baloon.transform.localPosition = baloon2DPos;
			if (catIconSprite != null)
			{
				catIconSprite.transform.parent.transform.localPosition = cat2DPos;
			}
		}
	}

	public void TouchStart()
	{
		if (UnityAdsOK)
		{
			UnityAdsOK = false;

			AnimationNow = true;

			rouletteWindow.Open(Window.AnimType.None);
			board.transform.eulerAngles = Vector3.zero;

			// Every spin rebuilds the board from roulette number 1.
			CreateTarget(1);

			if(SaveData.Instance.rouletteVideoShorter > 0)
			{
				SaveData.Instance.rouletteVideoShorter--;
			}
		}
		else
		{
			if (!RouletteVideoActive())
			{
				// If no video can play, an error shows; otherwise loginWindow opens to offer the
				// video.
				LoadingWindow.OpenError();
			}
			else
			{
				loginWindow.openFlag = true;
			}
		}
	}

	public void ClickOk()
    {
		// The payment goes ahead only when lackWindow.CheckCurrency returns false for payValue
		// diamonds. It clears the timer and blocks further skips for two spins.
		if(!lackWindow.CheckCurrency(0, payValue, 0, 0))
        {
			int beforeTime = (int)SaveData.Instance.rouletteVideoTimer;
			SaveData.Instance.diamond -= payValue;
			SaveData.Instance.rouletteVideoTimer = 0;
			SaveData.Instance.rouletteVideoShorter = 2;
			SaveData.Instance.SaveAllData();
			// The history gets the balance from before payment and the timer value from before it
			// was cleared.
			BuyManager.SendHst(1001, 0, 0, 1, payValue, SaveData.Instance.diamond + payValue, beforeTime, 0, 0);
		}
    }

	public void StartVideo()
	{
		MainManager.Instance.ShowVideo(() => {
			UnityAdsResult();
		});
	}

	public void UnityAdsResult()
	{
		// The flag must be set before TouchStart, which consumes it to open the wheel.
		UnityAdsOK = true;
		TouchStart();
		loginWindow.openFlag = false;
	}

	private void EnterItem()
	{
		getItemSprite.sprite = BuyManager.GetSprite((BuyManager.Category)categoryList[targetNo].item_category, categoryList[targetNo].item_id);
		getItemNumLabel.text = (categoryList[targetNo].item_volume > 0 ? "x" + categoryList[targetNo].item_volume : string.Empty);
		getItemWindow.openFlag = true;
		if (catIconSprite != null)
		{
			// The cat and the slices are sent behind the item window before the item is granted.
			catIconSprite.catSprite.sortingOrder = -1;
		}
		for (int i = 0, max = targetList.Count; i < max; i++)
		{
			if (targetList[i] == null)
			{
				continue;
			}
			targetList[i].canvas.sortingOrder = -1;
		}

		GetItem();
	}
}
