/*
 * Loads sound effects through a ContentManager and hands out playable instances, keeping each
 * instance it creates so they can be paused and resumed together. Initialize must be called with a
 * ContentManager before CreateInstance. Release only drops an instance from the tracked list and
 * does nothing else to it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace TankWars.Engine
{
    public class SoundManager
    {
        ContentManager content;
        Dictionary<string, SoundEffect> effects = new Dictionary<string, SoundEffect>();
        List<SoundEffectInstance> instances = new List<SoundEffectInstance>();

        public void Initialize(ContentManager content)
        {
            this.content = content;
        }

        public SoundEffectInstance CreateInstance(string assetName)
        {
            SoundEffect soundeffect; 
            if (!effects.TryGetValue(assetName, out soundeffect))
            {
                soundeffect = content.Load<SoundEffect>(assetName);
            }

            // Returns null when no effect was obtained, so callers must check the result before
            // playing it.
            if (soundeffect == null) return null;

            SoundEffectInstance instance = soundeffect.CreateInstance();
            instances.Add(instance);
            return instance;
        }

        public void PauseAll()
        {
            // Only instances in the Playing state are paused. ResumeAll then resumes any tracked
            // instance that is in the Paused state.
            foreach (SoundEffectInstance instance in instances)
                if (instance.State == SoundState.Playing)
                    instance.Pause();
        }

        public void ResumeAll()
        {
            foreach (SoundEffectInstance instance in instances)
                 if (instance.State == SoundState.Paused)
                    instance.Resume();
        }

        public void Release(SoundEffectInstance instance)
        {
            instances.Remove(instance);
        }
    }
}
