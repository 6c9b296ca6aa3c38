/*
 * Drives the world-space overlay above an actor. It keeps the layout facing the main camera, shows
 * pooled damage numbers, animates a cooldown fill and shows ally health and armor bars. Damage
 * texts come from an ObjectBuffer of 12 copies that Start fills, and each text goes back to the
 * buffer's Destroy with a 2-second lifetime. RenderProgress, LockShooting and the fill coroutine
 * share renderRoutine and ImportantLock. A new progress stops the running fill, and the cooldown
 * indicator is toggled only when the actor is Self.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
  public class ActorUiBehaviour : MonoBehaviour
  {
    private const int BufferSize = 12;
    private const float DamageIndicatorLiveTime = 2f;
  
    [SerializeField]
    private Transform layoutTransform;
    [SerializeField]
    private GameObject cooldownIndicatorObject;
    [SerializeField]
    private Image cooldownIndicatorImage;
    [SerializeField]
    private GameObject damageCountTextObject;

    [Header("Ally Properties")]
    [SerializeField]
    private GameObject allyLayout;
    [SerializeField]
    private Text allyNameText;
    [SerializeField]
    private Slider healthSlider;
    [SerializeField]
    private Slider armorSlider;
    [SerializeField]
    private GameObject gunpointIndicator;

    /// <summary>
    /// True while a fill started with importantLock runs, or from LockShooting() until
    /// LockShooting(true).
    /// </summary>
    public bool ImportantLock { get; private set; }
    
    private IEnumerator renderRoutine;

    private Camera mainCamera;

    private ObjectBuffer textBuffer;
    
    [UsedImplicitly]
    private void Start()
    {
      mainCamera = Camera.main;
      textBuffer = new ObjectBuffer(damageCountTextObject, BufferSize);
      textBuffer.Fill();
    }

    [UsedImplicitly]
    private void OnDestroy()
    {
      if (null != textBuffer)
      {
        textBuffer.Clear();
        textBuffer = null;
      }
    }

    [UsedImplicitly]
    private void Update()
    {
      layoutTransform.LookAt(mainCamera.transform);
    }

    public void RenderDamage(string value, Color color, bool isCritical = false, bool isMiss = false)
    {
      // The buffer may yield nothing, and then no text is shown for this hit.
      var damageTextObject = textBuffer.Instantiate(Vector3.zero, Quaternion.identity);

      if (null != damageTextObject)
      {
        var uiBehaviour = damageTextObject.GetComponent<DamageUiBehaviour>();
        damageTextObject.transform.SetParent(layoutTransform);
        uiBehaviour.Init(mainCamera.transform, value, color, isCritical, isMiss);
        
        textBuffer.Destroy(this, damageTextObject, DamageIndicatorLiveTime);
      }
    }

    public void RenderProgress(float seconds, bool importantLock = false)
    {
      // A zero duration cancels any running fill and hides the indicator, but leaves ImportantLock
      // as it was.
      if (RichNumber.IsZeroFloat(seconds))
      {
        if (null != renderRoutine)
        {
          StopCoroutine(renderRoutine);
          renderRoutine = null;
        }

        if (GetComponent<ActorBehaviour>().Self)
        {
          cooldownIndicatorObject.SetActive(false);
        }
      }
      else
      {
        if (null != renderRoutine)
        {
          StopCoroutine(renderRoutine);
          renderRoutine = null;
        }

        if (GetComponent<ActorBehaviour>().Self)
        {
          cooldownIndicatorObject.SetActive(true);
        }
        
        renderRoutine = DoRenderProgressEffect(seconds, importantLock);
        StartCoroutine(renderRoutine);
      }
    }

    public void LockShooting(bool isUnlock = false)
    {
      // Locking stops the fill, hides the indicator and sets ImportantLock. Unlocking shows the
      // indicator and clears the lock but leaves a running fill alone.
      if (null != renderRoutine && !isUnlock)
      {
        StopCoroutine(renderRoutine);
        renderRoutine = null;
      }
      if (GetComponent<ActorBehaviour>().Self)
      {
        cooldownIndicatorObject.SetActive(isUnlock);
      }

      ImportantLock = !isUnlock;
    }
    
    public void RenderAllyLayout(int health, int maxHealth, int armor, int maxArmor, string name)
    {
      // The int is cast to float before dividing, so 30 of 120 health gives 0.25 rather than 0.
      var healthState = (float) health / maxHealth;
      var armorState = (float) armor / maxArmor;
      
      RenderAllyLayout(healthState, armorState, name);
    }

    public void RenderGunpoint(bool isRender)
    {
      gunpointIndicator.SetActive(isRender);
    }
    
    private void RenderAllyLayout(float health, float armor, string name)
    {
      if (!allyLayout.activeSelf)
      {
        allyLayout.SetActive(true);
      }

      allyNameText.text = name;
      
      // Zero or negative values hide the slider instead of showing an empty bar.
      if (!(health > 0))
      {
        GameObjects.NotActive(healthSlider.gameObject);
      }
      else
      {
        healthSlider.value = health;
      }
      
      if (!(armor > 0))
      {
        GameObjects.NotActive(armorSlider.gameObject);
      }
      else
      {
        armorSlider.value = armor;
      }
    }

    private IEnumerator DoRenderProgressEffect(float time, bool isImportant)
    {
      var currentTime = 0f;
      
      ImportantLock = isImportant;
      
      cooldownIndicatorImage.fillAmount = 0f;

      // Lerp clamps currentTime / time to 0..1, so the loop ends one frame after currentTime
      // reaches time. With time 2 and 0.5 seconds per frame, the fill goes 0, 0.25, 0.5, 0.75, 1.
      while (cooldownIndicatorImage.fillAmount < 1f)
      {
        cooldownIndicatorImage.fillAmount = Mathf.Lerp(0f, 1f, currentTime / time);
        
        currentTime += Time.deltaTime;
        
        yield return null;
      }

      // Clearing the handle marks the fill as finished, so later RenderProgress or LockShooting
      // calls don't try to stop it.
      renderRoutine = null;
      ImportantLock = false;

      if (GetComponent<ActorBehaviour>().Self)
      {
        cooldownIndicatorObject.SetActive(false);
      }
    }
  }
}
