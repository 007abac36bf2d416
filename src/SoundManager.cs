/*
 * Plays named audio clips for the current scene through a pool of AudioSource components that it
 * adds to its own GameObject. LoadSounds reads an XML list of sound ids and clip paths for a
 * scene, and PlayMusic and PlaySound then look clips up by id. Music and looping sounds are
 * recorded by name in PlayingMusics, which also reserves their sources. A state field keeps
 * LoadSounds, UnloadSounds, PlayMusic and StopMusic waiting for IDLE, which Awake sets. Fades are
 * iTween AudioTo tweens named name+"FadeIn" or name+"FadeOut", and when a fade-out ends iTween
 * calls FadeOutComplete or FadeOutAllMusicsComplete back on this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;
using System.Linq;

public class SoundManager : Singleton<SoundManager> {

    /// <summary>
    /// Zero means no cap: getAvailableAudioSource grows the pool without limit when MaxAudioSources
    /// equals this value.
    /// </summary>
    public const int UNLIMITED_AUDIO_SOURCES = 0;

    float _musicsVolume;
    float _soundsVolume;
    string _sceneName;
    AudioListener _listener;
    /// <summary>
    /// Starts UNITIALIZED and becomes IDLE in Awake; LoadSounds, UnloadSounds and StopAllMusics
    /// move it away from IDLE while they work, so calls that need IDLE return early during that
    /// time.
    /// </summary>
    SoundManagerState _state;

    protected SoundManager() {
        Sounds = new Dictionary<string, AudioClip>();
        AudioSources = new List<AudioSource>();
        PlayingMusics = new Dictionary<string, AudioSource>();
        MaxAudioSources = UNLIMITED_AUDIO_SOURCES;
        FadeOutCallbacks = new Dictionary<AudioSource, Action>();
        _state = SoundManagerState.UNITIALIZED;
        // Volumes are read through SaveDataManager under these keys, with 0.8 and 1.0 passed as
        // the second argument.
        _soundsVolume = SaveDataManager.LoadData<float>("SoundsVolume", 0.8f);
        _musicsVolume = SaveDataManager.LoadData<float>("MusicsVolume", 1.0f);
    }

    /// <summary>
    /// Clip per sound id for the loaded scene only; UnloadSounds empties it.
    /// </summary>
    Dictionary<string, AudioClip> Sounds { get; set; }
    /// <summary>
    /// Every AudioSource this manager has added; the pool grows on demand and is never shrunk.
    /// </summary>
    List<AudioSource> AudioSources { get; set; }
    /// <summary>
    /// Music or looping sound name to its source; while a source is listed here,
    /// getAvailableAudioSource will not hand it out, even after it stops, until the entry is
    /// removed.
    /// </summary>
    Dictionary<string, AudioSource> PlayingMusics { get; set; }
    /// <summary>
    /// Callback to run when a StopMusic fade-out of that source ends; IsFadingOut also treats an
    /// entry here as meaning a fade-out is running.
    /// </summary>
    Dictionary<AudioSource, Action> FadeOutCallbacks { get; set; }
    public int MaxAudioSources { get; set; }
    /// <summary>
    /// Set by StopAllMusics, then run once and cleared by FadeOutAllMusicsComplete.
    /// </summary>
    private Action StopAllMusicsCallback { get; set; }

    /// <summary>
    /// Read-only here; SetMusicsVolume changes it and also updates the music already playing.
    /// </summary>
    public float MusicsVolume {
        get {
            return _musicsVolume;
        }
    }

    /// <summary>
    /// Only sounds started afterwards use a new value, because PlaySound copies it into the source
    /// at play time.
    /// </summary>
    public float SoundsVolume {
        get {
            return _soundsVolume;
        }
        set {
            _soundsVolume = value;
        }
    }

    public string LoadedSceneName {
        get {
            return _sceneName;
        }
    }

    public void Awake()
    {
        // listener para poder revisar el audio spectrum de la musica
        if (_listener == null)
        {
            // getPeekValue returns null while this field is unset.
            _listener = gameObject.AddComponent<AudioListener>();
        }
        _state = SoundManagerState.IDLE;
    }

    /// <summary>
    /// Does nothing when the scene is already loaded or the state is not IDLE; otherwise it unloads
    /// the previous scene first and loads one clip for each start element named Sound, using its id
    /// and filePath attributes.
    /// </summary>
    public void LoadSounds(string sceneName) {
        if (_sceneName != null && _sceneName.Equals(sceneName)) {
            return; //you're already loaded!
        }

        if (_state != SoundManagerState.IDLE) {
            return; //busy try again later
        }

        if (_sceneName != null) {
            UnloadSounds();
        }

        _state = SoundManagerState.LOADING;

        TextAsset textAsset = (TextAsset)Resources.Load("Data/Sounds/" + sceneName);
        if (textAsset == null) {
            _state = SoundManagerState.IDLE;
            return; //there is no data for this scene...
        }
        // Set only once the data resource exists; a scene with no data leaves the previous scene
        // unloaded and the name null.
        _sceneName = sceneName;

        StringReader stringReader = new StringReader(textAsset.text);
        using (XmlReader reader = XmlReader.Create(stringReader)) {
            while (reader.Read()) {
                if (reader.IsStartElement()) {
                    switch (reader.Name) {
                        case "Sound":
                            reader.MoveToAttribute("id");
                            string soundId = reader.Value;
                            reader.MoveToAttribute("filePath");
                            string filePath = reader.Value;
                            AudioClip iAudioClip = Resources.Load(filePath, typeof(AudioClip)) as AudioClip;
                            // The indexer means a repeated id replaces the earlier clip, and a
                            // path Resources.Load cannot find stores null under that id.
                            Sounds[soundId] = iAudioClip;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        _state = SoundManagerState.IDLE;
    }

    /// <summary>
    /// Only runs when a scene is loaded and the state is IDLE; stops playback, releases every clip
    /// and empties the lookups.
    /// </summary>
    public void UnloadSounds() {
        if (_sceneName == null) {
            return; //you're already unloaded!
        }

        if (_state != SoundManagerState.IDLE) {
            return; //busy try again later
        }

        _sceneName = null;

        _state = SoundManagerState.UNLOADING;

        // Stops all pooled sources, one-shot sounds included, so none is still playing a clip that
        // is about to be released.
        foreach (AudioSource source in AudioSources) //this should stop looping songs
        {
            if (source.isPlaying) {
                source.Stop();
            }
        }
        foreach (var key in Sounds.Keys) {
            AudioClip clip = Sounds[key];
            Resources.UnloadAsset(clip);
        }
        Sounds.Clear();
        // Clearing the names frees their sources for reuse by getAvailableAudioSource.
        PlayingMusics.Clear(); // ya no tendrï¿½a que estar musica playing si cambiamos escena...

        _state = SoundManagerState.IDLE;
    }

    /// <summary>
    /// Returns null when busy, when the name is unknown, when the music is already playing or when
    /// the pool is full; otherwise it returns the source now playing the clip.
    /// </summary>
    public AudioSource PlayMusic(string musicName, bool loop, float fadeIn) {
        if (_state != SoundManagerState.IDLE) {
            return null; //busy try again later
        }

        if (!Sounds.ContainsKey(musicName)) {
            Debug.Log("Music with name \"" + musicName + "\" not found");
            return null;
        }

        if (PlayingMusics.ContainsKey(musicName)) {
            return null; //te estï¿½ sonando...
        }

        AudioSource source = getAvailableAudioSource();
        if (source != null) {
            source.clip = Sounds[musicName];
            source.loop = loop;
            // Registered before the fade and Play, so IsPlaying and StopMusic see the name at once
            // and the source stays reserved.
            PlayingMusics[musicName] = source;
            if (fadeIn > 0) {
                // A fade-in starts from silence and rises linearly to MusicsVolume over fadeIn
                // seconds, ignoring the time scale; its name lets StopMusic and SetMusicsVolume
                // cancel it.
                source.volume = 0;
                Hashtable tween_params = new Hashtable();
                tween_params["source"] = source;
                tween_params["volume"] = MusicsVolume;
                tween_params["time"] = fadeIn;
                tween_params["easetype"] = iTween.EaseType.linear;
                tween_params["ignoretimescale"] = true;
                tween_params["name"] = musicName + "FadeIn";
                iTween.AudioTo(this.gameObject, tween_params);
                
            }
            else {
                source.volume = MusicsVolume;
            }
                
            source.Play();
        }
        else {
            Debug.Log("Warning: Maximum number of Audio Sources reached");
        }

        return source;
    }

    /// <summary>
    /// Reports registration, not sound: a non-looping music stays listed after its clip ends until
    /// a stop call or fade completion removes it.
    /// </summary>
    public bool IsPlaying(string musicName) {
        return PlayingMusics.ContainsKey(musicName);
    }

    /// <summary>
    /// The callback runs right away in every path except a fade-out, where it is kept in
    /// FadeOutCallbacks until FadeOutComplete; if StopAllMusics later takes over that fade, the
    /// stored callback is removed.
    /// </summary>
    public void StopMusic(string musicName, float fadeOut, Action callback) {
        if (_state != SoundManagerState.IDLE) {
            if (callback != null)
                callback();
            return; //busy try again later
        }

        if (PlayingMusics.ContainsKey(musicName)) //you're playing this looping song
        {
            AudioSource source = PlayingMusics[musicName];
            // An entry whose source is missing or already silent is dropped without a fade.
            if (source == null || !source.isPlaying) {
                PlayingMusics.Remove(musicName);
                if (callback != null)
                    callback();
                return;
            }

            // primero paramos el tween del  fade in si estaba activo
            try {
                // Stops any running fade-in, so it does not raise the volume while the fade-out
                // lowers it.
                iTween.StopByName(musicName + "FadeIn");
            }
            catch (Exception) {
                //such tween was already not playing...
            }

            if (fadeOut > 0) {
                if (callback != null) {
                    FadeOutCallbacks[source] = callback;
                }

                Hashtable tween_params = new Hashtable();
                // Example: music halfway through a fade-in at 0.5 with MusicsVolume 1.0 jumps to
                // 1.0 and then fades to 0 over fadeOut seconds.
                source.volume = MusicsVolume; // se toma el volume actual en caso de que haya sido seteado por SetMusicsVolume
                tween_params["source"] = source;
                tween_params["volume"] = 0;
                tween_params["time"] = fadeOut;
                tween_params["easetype"] = iTween.EaseType.linear;
                tween_params["ignoretimescale"] = true;
                tween_params["name"] = musicName + "FadeOut";
                // iTween calls FadeOutComplete on this GameObject and passes the source from
                // oncompleteparams.
                tween_params["oncomplete"] = "FadeOutComplete";
                tween_params["oncompletetarget"] = this.gameObject;
                tween_params["oncompleteparams"] = source;
                iTween.AudioTo(this.gameObject, tween_params);
                
            }
            else {
                source.Stop();
                PlayingMusics.Remove(musicName);
                if (callback != null)
                    callback();
            }
        }
        else //this song is not currently playing
        {
            //since there is nothing playing we can leave this...
            if (callback != null)
                callback();
            return; // por si le pasan algo
        }
    }

    /// <summary>
    /// Acts only on names in PlayingMusics, that is, music or looping sounds, and stops them at
    /// once; it ignores the state and never fades.
    /// </summary>
    public void StopSound(string soundName) // por ahora no siendo usado para parar un sonido en loop
    {
        if (PlayingMusics.ContainsKey(soundName)) //you're playing this looping song
        {
            AudioSource source = PlayingMusics[soundName];
            if (source == null || !source.isPlaying) {
                PlayingMusics.Remove(soundName);
                return;
            }
            source.Stop();
            PlayingMusics.Remove(soundName);
        }
        else //this song is not currently playing
        {
            Debug.Log("Sound with name \"" + soundName + "\" not playing in loop");
        }
    }

    /// <summary>
    /// With fadeOut zero, every registered source is cut and the callback runs at once; otherwise
    /// all playing music fades together and the callback waits for FadeOutAllMusicsComplete.
    /// </summary>
    public void StopAllMusics(float fadeOut, Action callback) {
        if (_state != SoundManagerState.IDLE) {
            if (callback != null)
                callback();
            return; //busy try again later
        }

        if (PlayingMusics.Count == 0) {
            if (callback != null)
                callback();
            return; //no music playing... 
        }


        // While in this state, PlaySound still works but PlayMusic, StopMusic and loading calls
        // return early.
        _state = SoundManagerState.STOPING_ALL_MUSICS;

        int activeSourcesCount = 0;
        AudioSource loudestSource = null;
        // Only the fade path counts sources, so a hard cut leaves the count at zero and reaches
        // the branch that restores IDLE.
        if (fadeOut > 0) {
            foreach (string key in PlayingMusics.Keys) {
                AudioSource source = PlayingMusics[key];
                if (!source.isPlaying) {
                    continue;
                }
                activeSourcesCount++;
                if (loudestSource == null || source.volume > loudestSource.volume) {
                    loudestSource = source;
                }
            }
        }
        else {
            foreach (string key in PlayingMusics.Keys) {
                AudioSource source = PlayingMusics[key];
                if (!source.isPlaying) {
                    continue;
                }
                source.Stop(); //hard cut
            }
            PlayingMusics.Clear();
        }

        if (activeSourcesCount > 0) {
            if (callback != null) {
                StopAllMusicsCallback = callback;
            }

            foreach (string key in PlayingMusics.Keys) {
                AudioSource source = PlayingMusics[key];
                if (!source.isPlaying) {
                    continue;
                }

                // primero paramos el tween del  fade in si estaba activo
                try {
                    iTween.StopByName(key + "FadeIn");
                    // tambien removemos la referencia del fadeOut
                    if (FadeOutCallbacks.ContainsKey(source)) {
                        FadeOutCallbacks.Remove(source);
                    }
                    // paramos el tween del fade out que se pudo haber iniciado para esta song antes de este StopAllMusics, si no esta activo, muestra error pero no afecta el fadeOut calculado ahora
                    iTween.StopByName(key + "FadeOut");
                }
                catch (Exception) {
                    //such tween was already not playing...
                }

                Hashtable args = new Hashtable();
                
                args.Add("source", source);
                args.Add("volume", 0);
                // Scaling time by the current volume gives every fade the same rate of 1/fadeOut
                // per second: with fadeOut 2, a source at 0.5 takes 1 second and one at 1.0 takes
                // 2 seconds.
                args.Add("time", fadeOut * source.volume);
                args.Add("name", key + "FadeOut");
                // Only the loudest source gets the completion callback: the fades are linear at the
                // same rate, so its fade is the last to finish.
                if (source == loudestSource) {
                    args.Add("oncomplete", "FadeOutAllMusicsComplete");
                    args.Add("oncompletetarget", this.gameObject);
                }
                args.Add("ignoretimescale", true);

                iTween.AudioTo(this.gameObject, args);
            }
        }
        else {
            _state = SoundManagerState.IDLE;
            if (callback != null)
                callback();
        }
    }

    /// <summary>
    /// Called by iTween when the loudest source's fade ends; stops every registered source, returns
    /// to IDLE and then runs the stored callback once.
    /// </summary>
    public void FadeOutAllMusicsComplete() {
        foreach (AudioSource source in PlayingMusics.Values) {
            source.Stop();
        }
        //paranoid
        PlayingMusics.Clear();
        _state = SoundManagerState.IDLE;
        if (StopAllMusicsCallback != null) {
            StopAllMusicsCallback();
            StopAllMusicsCallback = null;
        }
    }

    // para cuando se acaba un fadeOut
    public void FadeOutComplete(System.Object source) {
        AudioSource source_ = (AudioSource)source;
        source_.Stop();
        // Removes every name mapped to this source, not only the one that was faded.
        RemoveByValue(PlayingMusics, source_);
        if (FadeOutCallbacks.ContainsKey(source_)) {
            FadeOutCallbacks[source_]();
            FadeOutCallbacks.Remove(source_);
        }
    }

    // utility method to programatically (instead of by design) remove key-value pairs from a dictionary
    static void RemoveByValue<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TValue someValue) {
        List<TKey> keysByValue = new List<TKey>();
        foreach (KeyValuePair<TKey, TValue> pair in dictionary) {
            if (pair.Value.Equals(someValue)) {
                keysByValue.Add(pair.Key);
            }
        }

        foreach (TKey key in keysByValue) {
            dictionary.Remove(key);
        }
    }

    /// <summary>
    /// Allowed while IDLE or during a stop-all fade. A looping sound is registered under its name
    /// so StopSound can stop it and a second looping request is ignored, while one-shot sounds free
    /// their source as soon as they finish.
    /// </summary>
    public void PlaySound(string soundName, bool loop = false) {
        if (_state != SoundManagerState.IDLE && _state != SoundManagerState.STOPING_ALL_MUSICS) {
            return; //busy try again later
        }

        if (!Sounds.ContainsKey(soundName)) {
            Debug.Log("Sound with name \"" + soundName + "\" not found");
            return;
        }

        AudioSource source = getAvailableAudioSource();
        if (source != null) {
            // This check comes after a source is taken, so for a rejected duplicate a newly added
            // source just stays idle in the pool.
            if (loop && PlayingMusics.ContainsKey(soundName)) {
                return; //este sonido ya esta sonando...
            }
            source.clip = Sounds[soundName];
            source.loop = loop;
            source.volume = SoundsVolume;
            source.Play();
            if (loop)
                PlayingMusics[soundName] = source;
        }
        else {
            Debug.Log("Warning: Maximum number of Audio Sources reached");
        }
    }

    /// <summary>
    /// Returns the first pooled source that is silent and not registered, otherwise adds a new one
    /// when under the cap; with MaxAudioSources 4 and four busy sources it returns null.
    /// </summary>
    AudioSource getAvailableAudioSource() {
        foreach (AudioSource source in AudioSources) {
            if (!source.isPlaying && !PlayingMusics.ContainsValue(source)) {
                //the source is not playing and is not part of a lopping sound
                return source;
            }
        }
        //none available... creates one if under max

        if (MaxAudioSources == UNLIMITED_AUDIO_SOURCES || AudioSources.Count < MaxAudioSources) {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            AudioSources.Add(source);
            return source;
        }
        return null;
    }

    /// <summary>
    /// Stores the new music volume, then moves each registered, playing source to it: instantly
    /// when seconds is zero or less, otherwise with a tween. Looping sounds registered by PlaySound
    /// are included.
    /// </summary>
    public void SetMusicsVolume(float vol, float seconds) {
        _musicsVolume = vol;
        foreach (string key in PlayingMusics.Keys) {
            AudioSource source = PlayingMusics[key];
            if (!source.isPlaying) {
                continue;
            }

            // revisamos si existe un callback de fadeout (el valor de fade out cambia dependiendo)
            if (IsFadingOut(source, key, false))
                continue;

            // revisamos si se esta haciendo el fadeIn en esta musica
            IsFadingIn(key, true);

            if (seconds > 0) {
                Hashtable args = new Hashtable();

                args.Add("source", source);
                args.Add("volume", MusicsVolume);
                args.Add("time", seconds);
                // Named as a fade-in so that a later StopMusic or SetMusicsVolume call cancels it.
                args.Add("name", key + "FadeIn");
                args.Add("ignoretimescale", true);

                iTween.AudioTo(this.gameObject, args);
            }
            else {
                source.volume = vol;
            }
        }

    }

    /// <summary>
    /// Detects only fade-outs that StopMusic started with a non-null callback, because it checks
    /// FadeOutCallbacks rather than the running tweens.
    /// </summary>
    public bool IsFadingOut(AudioSource source, string key, bool shouldStop)
    {
        bool ret = false;
        if (FadeOutCallbacks.ContainsKey(source))
        {
            ret = true;
            if (shouldStop)
            {
                iTween.StopByName(key + "FadeOut");
                FadeOutCallbacks.Remove(source);
            }
        }
        return ret;
    }

    public bool IsFadingIn(string key, bool shouldStop)
    {
        bool ret = false;
        // Scans the iTween components on this GameObject and matches their _name field against
        // key+"FadeIn".
        iTween[] activeTweens = this.gameObject.GetComponents<iTween>();
        foreach (iTween t in activeTweens)
        {
            if (t._name == key + "FadeIn")
            {
                ret = true;
                if (shouldStop)
                {
                    iTween.StopByName(this.gameObject, key + "FadeIn");
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns null unless the state is IDLE and the listener exists; otherwise it returns 64
    /// spectrum bins of channel 0 of everything the listener hears.
    /// </summary>
    public float[] getPeekValue() {
        if (_state != SoundManagerState.IDLE) {
            return null;
        }

        if (_listener != null) {
            int numSamples = 64;
            float[] leftChannelSpectrum = AudioListener.GetSpectrumData(numSamples, 0, FFTWindow.BlackmanHarris);
            float[] rightChannelSpectrum = AudioListener.GetSpectrumData(numSamples, 1, FFTWindow.BlackmanHarris);
            return leftChannelSpectrum;
        }
        return null;
    }
}
