using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class AnimatedSprite : BaseToggleSprite
{
	public float framesPerSecond = 25.0f;
	public bool pingPong = true;
	private bool isPlayingBackwards = true;
	
	public string sdAnimAtlasPath;
	public string hdAnimAtlasPath;
	public string iPadhdAnimAtlasPath;

	public string animAtlasPath;
	
	private List<Sprite> animationSprites;
	
	public bool loop = false;
	
	private float timeSinceLastFrame = 0.0f;
	private bool isPlaying = false;
	private int currentFrame = 0;
	
	private string spriteName;
	
	private SpriteTextureLoader stl;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public virtual void Start()
	{
#if UNITY_EDITOR
		if (EditorApplication.isPlaying == false)
		{
			return;
		}
#endif 
		spriteName = spriteRenderer.sprite.name;
		if(hasBeenToggled)
		{
			LoadSprites ();
			if(animationSprites == null)
				return;

			if(!loop)
			{
				currentFrame = animationSprites.Count-1;
				spriteRenderer.sprite = animationSprites[currentFrame];
			}else{
				isPlaying = true;

				if (transform.GetComponent<ParticleController>())
				{
					transform.GetComponent<ParticleController>().toggleParticles(isPlaying);
				}
			}
			stl.animAtlasPath = animAtlasPath;
			isPlayingBackwards = false;
			
			startToggleSounds(true);
		}
	}
	
	protected void SetCorrectAtlasPath()
	{
		Utilities.GraphicsGeneration generation = Utilities.Instance.GetGraphicsGeneration();
		if(generation == Utilities.GraphicsGeneration.sd)
		{
			animAtlasPath = sdAnimAtlasPath;
		}else if(generation == Utilities.GraphicsGeneration.hd){
			animAtlasPath = hdAnimAtlasPath;
		}else{
			animAtlasPath = iPadhdAnimAtlasPath;
		}
	}

	private void LoadAtlas(){
		List<Sprite> atlasSprites = new List<Sprite>();
		Sprite[] all = Resources.LoadAll<Sprite>(animAtlasPath + "_TPatlas");
		if(all == null || all.Length == 0){
			all = Resources.LoadAll<Sprite>(animAtlasPath);
		}
		
		foreach(Sprite sprite in all){
			if(sprite.name.Contains(spriteName)){
				atlasSprites.Add(sprite);
			}
		}
		AssignAnim(atlasSprites.ToArray());
	}
	
	public void LoadSprites () {
#if !UNITY_EDITOR
		stl = gameObject.GetComponent<SpriteTextureLoader>();
		if(stl == null)
		{
			Debug.Log(gameObject.name + " has no SpriteTextureLoader component");
			return;
		}
		

		string baseSpritePath = stl.spritePath;
		baseSpritePath = baseSpritePath.Replace(spriteRenderer.sprite.name, string.Empty);

		defaultStateSprite = SpriteTextureLoader.GetSprite(baseSpritePath, spriteName);
		if(defaultStateSprite == null){
			baseSpritePath += spriteName;
			defaultStateSprite = Resources.Load<Sprite>(baseSpritePath);
		}

		SetCorrectAtlasPath();
		if(!string.IsNullOrEmpty(animAtlasPath)){
			LoadAtlas();
		}else{
			string spritePath = stl.spritePath;
			Debug.Log("Sprite path: " + spritePath);
			string suffix = "iPadhd";
			
			if (spritePath.Contains("_sd"))
			{
				suffix = "sd";
			}else if (spritePath.Contains("_hd"))
			{
				suffix = "hd";
			}
			
			string[] split = spritePath.Split ('/');

			string pathName = "Graphics/" + split[1] + "/Animations_"+suffix+"/" + spriteName + "_" + suffix;
			
			AssignAnim(Resources.LoadAll<Sprite>(pathName));
		}
#else 
        return;
#endif
	}
	
	private void AssignAnim(Sprite[] anim)
	{
		if(anim.Length > 0)
		{
			animationSprites = new List<Sprite>(anim);
			if(!loop)
			{
				animationSprites.Insert(0, defaultStateSprite);
			}
		}
	}
	
	public override void ToggleState()
	{
		if(animationSprites == null)
		{
			LoadSprites();
		}
		
		if(animationSprites==null || animationSprites.Count == 0)
			return;
		
		if(loop && isPlaying)
		{
			isPlaying = false;
			hasBeenToggled = false;
			spriteRenderer.sprite = defaultStateSprite;
			stl.animAtlasPath = null;
			stl.forceAlphaUpdate();

			if (transform.GetComponent<ParticleController>())
			{
				transform.GetComponent<ParticleController>().toggleParticles(isPlaying);
			}

			//toggle sounds
			AudioParams.SoundEvents turnOff = AudioParams.SoundEvents.toggleOff;
			AudioParams.SoundEvents turnOn =  AudioParams.SoundEvents.toggleOn;
			
			if(hasBeenToggled)
			{
				turnOff = AudioParams.SoundEvents.toggleOn;
				turnOn = AudioParams.SoundEvents.toggleOff;
			}
			AudioHelper.stopEventSound(transform, turnOn);
			AudioHelper.stopEventSound(transform, AudioParams.SoundEvents.toggleOnOff);
			
			if(GetComponent<GeneralItem>() != null)
			{
				AudioHelper.playEventSound(transform, turnOff,  GetComponent<GeneralItem>().audioType, false, 0.0f);
				AudioHelper.playEventSound(transform, AudioParams.SoundEvents.toggleOnOff,  GetComponent<GeneralItem>().audioType, false, 0.0f);
			}
			return;
		}
		
		if(!loop && pingPong)
		{
			isPlayingBackwards = !isPlayingBackwards;
		}else{
			isPlayingBackwards = false;
		}
		timeSinceLastFrame = 100f;
		isPlaying = true;
		
		AudioParams.SoundEvents turnOn2 = AudioParams.SoundEvents.toggleOn;
		AudioParams.SoundEvents turnOff2 =  AudioParams.SoundEvents.toggleOff;
		
		if(hasBeenToggled)
		{
			turnOn2 = AudioParams.SoundEvents.toggleOff;
			turnOff2 = AudioParams.SoundEvents.toggleOn;
		}
		
		AudioHelper.stopEventSound(transform, turnOff2);
		if(GetComponent<GeneralItem>() != null)
		{
			AudioHelper.playEventSound(transform, turnOn2, GetComponent<GeneralItem>().audioType, false, 0.0f);
		}

		if (transform.GetComponent<ParticleController>())
		{
			transform.GetComponent<ParticleController>().toggleParticles(isPlaying);
		}
	}
	
	void Update () {
#if UNITY_EDITOR
		if (EditorApplication.isPlaying == false)
		{      
			return;
		}
#endif
		
		if(!isPlaying)
			return;
		
		stl.animAtlasPath = animAtlasPath;
		
		timeSinceLastFrame += Time.deltaTime;
		if(timeSinceLastFrame >= (1.0f/framesPerSecond)){
			timeSinceLastFrame = 0.0f;
			spriteRenderer.sprite = animationSprites[currentFrame];
			
			if(!isPlayingBackwards)
				currentFrame++;
			else
				currentFrame--;
			
			hasBeenToggled = false;
			
			if(currentFrame > animationSprites.Count-1){
				if(loop){
					currentFrame = 0;
				}else{
					if(!pingPong)
					{
					currentFrame = 0;	
					}else{
					hasBeenToggled = true;
					currentFrame = animationSprites.Count-1;
					}
					
					isPlaying = false;
					if(currentFrame == 0)
					{
					stl.animAtlasPath = null;	
					}
				}
			}else if(currentFrame < 0){
				currentFrame = 0;
				isPlaying = false;
				stl.animAtlasPath = null;
				UnloadSprites();
			}
			if(loop && isPlaying)
			{
			hasBeenToggled = true;
			}
		}
		if(spriteRenderer.sprite == defaultStateSprite)
		{
		
		 stl.animAtlasPath = null;
		}else{
		 stl.animAtlasPath = animAtlasPath;
		}
		
	}//End Update
	
	void UnloadSprites() {
		foreach(Sprite item in animationSprites){
			if (item != defaultStateSprite)
				Resources.UnloadAsset(item);	
		}
		animationSprites = null;
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}
}
