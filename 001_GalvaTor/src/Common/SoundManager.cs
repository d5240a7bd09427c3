/*
 * Plays three fixed sound files through one shared instance that is created on first use. Each
 * sound kind has its own player field, which is null until that sound is first played. Each play
 * method stops the previous player of its kind, then creates and starts a new one. Stop halts
 * whichever players exist.
 */
using System;
using NAudio.Wave;
using GalvaTor.Log;
using GalvaTor.Common.Utils.Log;

namespace GalvaTor.Common
{
    public class SoundManager
    {
        /// <summary>
        /// Set on the first read of Instance. The private constructor means outside code cannot
        /// make another instance.
        /// </summary>
        private static SoundManager _instance;

        /// <summary>
        /// Each field holds only the newest player of its kind and is replaced on every play call.
        /// </summary>
        private XSoundPlayer _randomingPlayer;
        private XSoundPlayer _randomedPlayer;
        private XSoundPlayer _answerPlayer;

        private SoundManager()
        {
        }

        public static SoundManager Instance
        {
            get {
                if (_instance == null)
                {
                    _instance = new SoundManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Players that were never created are skipped. The fields keep their stopped players
        /// afterwards.
        /// </summary>
        public void Stop()
        {
            if (_randomingPlayer != null)
            {
                _randomingPlayer.Stop();
            }

            if (_randomedPlayer != null)
            {
                _randomedPlayer.Stop();
            }

            if (_answerPlayer != null)
            {
                _answerPlayer.Stop();
            }
        }

        public void PlayRandomingSound()
        {
            try
            {
                // Stopping the old player before the reference is replaced keeps two copies of
                // this sound from overlapping.
                if(_randomingPlayer != null)
                {
                    _randomingPlayer.Stop();
                }

                _randomingPlayer = new XSoundPlayer("randoming.mp3");
                _randomingPlayer.Play();
            }
            catch(Exception ex)
            {
                // The error is swallowed, so the caller goes on without sound. The message is
                // written to two loggers, and the second one receives it at two levels.
                AirServiceLogger.Instance.WriteLog(LogLevel.Info, "SoundManager:PlayRandomingSound " + ex.Message);
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "SoundManager:PlayRandomingSound " + ex.Message);
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Error, "SoundManager:PlayRandomingSound " + ex.Message);
            }
        }

        public void PlayRandomedSound()
        {
            try
            {
                if(_randomedPlayer != null)
                {
                    _randomedPlayer.Stop();
                }

                _randomedPlayer = new XSoundPlayer("randomed.mp3");
                _randomedPlayer.Play();
            }
            catch(Exception ex)
            {
                AirServiceLogger.Instance.WriteLog(LogLevel.Info, "SoundManager:PlayRandomedSound " + ex.Message);
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Info, "SoundManager:PlayRandomedSound " + ex.Message);
                RandomSelectionLogger.Instance.WriteLog(LogLevel.Error, "SoundManager:PlayRandomedSound " + ex.Message);
            }
        }

        public void PlayAnswerSound()
        {
            // This method has no try/catch, so an exception from creating or playing the player
            // reaches the caller.
            if (_answerPlayer != null)
            {
                _answerPlayer.Stop();
            }

            _answerPlayer = new XSoundPlayer("answer.mp3");
            _answerPlayer.Play();
        }
    }
}
