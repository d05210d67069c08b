/*
 * Singleton front for the audio mixer loaded from Resources. It lazily builds one GroupInfo each
 * for the UI SE, battle SE and BGM types and routes mute and volume calls to them. Each group name
 * both finds its AudioMixerGroup and serves as the exposed parameter name written by SetFloat, so
 * the mixer must expose a parameter with that same name.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundEffector
{
    private const string UI_SE_GROUP_NAME = "UISE";
    private const string BATTLE_SE_GROUP_NAME = "BattleSE";
    private const string BGM_GROUP_NAME = "BGM";
    private const string AUDIO_MIXER_PATH = "SoundManager/GAWAudioMixer";

    private static SoundEffector _instance = new SoundEffector();
    private AudioMixer _audioMixer;
    private Dictionary<SoundType, GroupInfo> _groupInfoDictionary;
    /// <summary>
    /// Keeps the intended volume apart from the mute state, so unmuting restores the last volume
    /// rather than the -80 dB mute level.
    /// </summary>
    private class GroupInfo
    {
        private bool _isMuted;
        private float _volume;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="audioMixer"></param>
        /// <param name="groupName"></param>
        public GroupInfo(AudioMixer audioMixer,string groupName)
        {
            this.AudioMixer = audioMixer;
            this.GroupName = groupName;
            var mixerGroups = this.AudioMixer.FindMatchingGroups(groupName);
            // FindMatchingGroups can return several groups whose path matches, so only an exact
            // name match is kept; MixerGroup is null when none matches.
            this.MixerGroup = mixerGroups.FirstOrDefault(mixerGroup => mixerGroup.name == groupName);
        }

        /// <summary>
        /// AudioMixer
        /// </summary>
        public AudioMixer AudioMixer {get; private set;}

        /// <summary>
        /// グループ名
        /// </summary>
        public string GroupName { get; private set;}

        /// <summary>
        /// AudioMixerGroup
        /// </summary>
        public AudioMixerGroup MixerGroup { get; private set;}

        /// <summary>
        /// ミュートフラグ
        /// </summary>
        public bool IsMuted
        {
            get
            {
                return _isMuted;
            }
            set
            {
                // Muting writes -80 dB but leaves _volume alone; unmuting clears the flag first
                // and then writes _volume back.
                if(value)
                {
                    AudioMixer.SetFloat(GroupName, -80f);
                }
                else
                {
                    _isMuted = false;
                    AudioMixer.SetFloat(GroupName, _volume);
                }
                _isMuted = value;
            }
        }

        public float Volume
        {
            get
            {
                return _volume;
            }
            set
            {
                // Values are clamped to -80..0 dB, so 5 becomes 0 and -100 becomes -80.
                _volume = Mathf.Clamp(value, -80f, 0f);
                // While muted, only the stored value changes; it reaches the mixer on the next
                // unmute.
                if (!IsMuted)
                {
                    AudioMixer.SetFloat(GroupName, _volume);
                    // Reading back makes _volume hold the value the mixer actually reports.
                    AudioMixer.GetFloat(GroupName, out _volume);                    
                }
            }
        }
    }

    private SoundEffector()
    {
    }

    /// <summary>
    /// シングルトン用インスタンス
    /// </summary>
    public static SoundEffector Instance
    {
        get 
        {
            return _instance;
        }
    }

    /// <summary>
    /// AudioMixer
    /// </summary>
    public AudioMixer AudioMixer
    {
        get
        {
            // A failed load leaves the field null, so the next access tries Resources.Load again.
            if(_audioMixer == null)
            {
                _audioMixer = Resources.Load<AudioMixer>(AUDIO_MIXER_PATH);
            }
            return _audioMixer;
        }
    }

    /// <summary>
    /// グループ格納
    /// </summary>
    private Dictionary<SoundType,GroupInfo> GroupInfoDictionary
    {
        get
        {
            if(_groupInfoDictionary == null)
            {
                // Built on first use, which also triggers the mixer load; SoundType values outside
                // these three keys are turned away by the ContainsKey checks below.
                _groupInfoDictionary = new Dictionary<SoundType,GroupInfo>(){
                    {SoundType.UISE,new GroupInfo(AudioMixer,SoundEffector.UI_SE_GROUP_NAME)},
                    {SoundType.BattleSE,new GroupInfo(AudioMixer,SoundEffector.BATTLE_SE_GROUP_NAME)},
                    {SoundType.BGM,new GroupInfo(AudioMixer,SoundEffector.BGM_GROUP_NAME)}
                };
            }
            return _groupInfoDictionary;
        }
    }

    /// <summary>
    /// エフェクトを指定してAudioMixerGroupを取得
    /// </summary>
    /// <param name="soundType"></param>
    /// <returns></returns>
    public AudioMixerGroup GetMixerGroup(SoundType soundType)
    {
        if (!GroupInfoDictionary.ContainsKey(soundType))
        {
            return null;
        }

        return GroupInfoDictionary[soundType].MixerGroup;
    }

    /// <summary>
    /// ラベルを指定してグループのミュートを設定
    /// </summary>
    /// <param name="soundType"></param>
    /// <param name="isMuted"></param>
    public void SetGroupIsMuted(SoundType soundType,bool isMuted)
    {
        if (!GroupInfoDictionary.ContainsKey(soundType)) 
        {
            return;
        }
        GroupInfoDictionary[soundType].IsMuted = isMuted;
    }

    /// <summary>
    /// グループのミュート取得
    /// </summary>
    /// <param name="soundType"></param>
    /// <returns></returns>
    public bool GetGroupIsMuted(SoundType soundType)
    {
        if (!GroupInfoDictionary.ContainsKey(soundType))
        {
            // An unknown type reports muted, and GetGroupVolume likewise reports -80 dB, so
            // callers see silence rather than an error.
            return true;
        }

        return GroupInfoDictionary[soundType].IsMuted;
    }

    //[Warnning]GetFloatしたらデフォルトのリセットされ続ける
    public void VolumeChangeGroup(SoundType soundType,float volume)
    {
        if(!GroupInfoDictionary.ContainsKey(soundType))
        {
            return;
        }
        
        GroupInfoDictionary[soundType].Volume = volume;
    }

    /// <summary>
    /// グループ名から取得
    /// </summary>
    /// <param name="soundType"></param>
    /// <returns></returns>
    public float GetGroupVolume(SoundType soundType)
    {
        if (!GroupInfoDictionary.ContainsKey(soundType))
        {
            return -80f;
        }

        return GroupInfoDictionary[soundType].Volume;
    }

}
