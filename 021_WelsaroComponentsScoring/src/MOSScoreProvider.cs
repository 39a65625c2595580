/*
 * Turns a pair of reference and degraded recordings into a MOS result for either the P.862 or the
 * P.863 model, and returns a ScoreResult that pairs a summary message with a detail message.
 * GetScore picks the scoring method from config.Model. Each scoring method runs its analyzer
 * inside a try block, so an analyzer exception becomes an Error-classified result with a score of
 * 0 instead of propagating. Most P.863 paths share one static Analyzer, and all of them pass the
 * same static lock object. The one-argument ScoreP863 can be steered by a PolqaSetting that
 * ReadPolqaSettingsFile loads from JSON, so that method must run first for those settings to take
 * effect.
 */
using Welsaro.Components.Messages;
using Welsaro.Components.Scoring.P862;
using Welsaro.Components.Scoring.P863;
using Newtonsoft.Json;
using PolqaAnalyzer;
using Miroria.Components.Shared;
using System;
using log4net;
using System.IO;
using System.Threading;


namespace Welsaro.Components.Scoring
{
    public class MOSScoreProvider
    {
        /// <summary>
        /// The logger is named after the class name followed by the trailing space from the format
        /// string.
        /// </summary>
        private static log4net.ILog LogTo = log4net.LogManager.GetLogger(System.String.Format("{0} ", typeof(Welsaro.Components.Scoring.MOSScoreProvider).Name));

        //For score with rlevel and highaccuracymode
        static Analyzer analyzer = new Analyzer();
        /// <summary>
        /// Passed to every Analyze call in this class, including the one on the separate Analyzer
        /// in GetKrakenProductionVerificationScore, so all of them hand the analyzer the same
        /// object.
        /// </summary>
        static object lockObj = new object();

        /// <summary>
        /// Score using the correct endpoints based on the selected score model
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static ScoreResult GetScore(ScoreConfig config)
        {
            // Any model other than P862 or P863 returns null, so callers must check for null
            // before using the result.
            switch (config.Model)
            {
                case ScoreModel.P862:
                    return ScoreP862(config);
                case ScoreModel.P863:
                    LogTo.Info("config.PolqaVersion:" + config.PolqaVersion);
                    return ScoreP863(config);
                default:
                    return null; //UNKNOWN SCORE MODEL
            }
        }



        //For score with rlevel and highaccuracymode
        public static ScoreResult GetScore(ScoreConfig config, string rlevel, int highaccuracymode)
        {
            // Same dispatch as the one-argument overload, but rlevel and highaccuracymode only
            // reach the P.863 path. P.862 ignores them, and this route never consults the loaded
            // PolqaSetting.
            switch (config.Model)
            {
                case ScoreModel.P862:
                    return ScoreP862(config);
                case ScoreModel.P863:
                    return ScoreP863(config, rlevel, highaccuracymode);
                default:
                    return null; //UNKNOWN SCORE MODEL
            }
        }

        /// <summary>
        /// Analyzer failures never propagate from here. They produce an Error result with a
        /// corrected score of 0, reported as Error.
        /// </summary>
        public static ScoreResult ScoreP862(ScoreConfig config)
        {
            // Runs outside the try block, so anything it throws reaches the caller instead of
            // becoming an Error result.
            FileHelpers.CheckFiles(ScoreModel.P862);

            P862DetailResultMessage detailResult = null;

            // This instance is always replaced, either by the analyzer result or by the fresh one
            // built in the catch block.
            P862Result result = new P862Result();

            try
            {
                result = P862Analyzer.AnalyzeFile(config);
            }
            catch (Exception ex)
            {
                result = new P862Result();
                result.MosClassification = P862MOSClassification.Error;
                result.PESQ_P862_X_Corrected = 0; //set to 0 for drop to block the score from DB
                LogTo.Error("ScoreP862", ex);
            }

            // Error stays Error, Shifted and Uncorrelated become Shifted, and
            // Silent becomes Silence. Every other classification stays Normal.
            AudioClassification classification = AudioClassification.Normal;
            switch (result.MosClassification)
            {
                case P862MOSClassification.Error:
                    classification = AudioClassification.Error; 
                    break;
                case P862MOSClassification.Shifted:
                case P862MOSClassification.Uncorrelated:
                    classification = AudioClassification.Shifted;
                    break;
                case P862MOSClassification.Silent:
                    classification = AudioClassification.Silence;
                    break;
            }

            // The summary carries only the corrected P.862 score and the insertion gain, while the
            // detail message below carries the full set of measurements. Each message gets its
            // header from a separate GetMessageHeader call, whereas the P.863 paths reuse the
            // detail header for the summary.
            P862SummaryResultMessage summaryResult = new P862SummaryResultMessage(
                GetMessageHeader(),
                config.CycleNumber,
                config.TimeStampUTC,
                config.TransferDirection,
                result.PESQ_P862_X_Corrected,
                result.InsertionGain,
                config.HardwareAudioLevel,
                config.DegFilePath,
                classification,
                0);

            detailResult = new P862DetailResultMessage(
                GetMessageHeader(),
                config.CycleNumber,
                config.TimeStampUTC,
                config.TransferDirection,
                result.PESQ,
                result.PESQ_LQ,
                result.PESQ_Ie,
                result.RefSpeechActivity,
                result.DegSpeechActivity,
                result.Model,
                result.SampleRate,
                result.SymDisturbance,
                result.AsymDisturbance,
                result.MappedScore,
                result.RefDC,
                result.RefASL,
                result.RefNoiseLevel,
                result.RefRMS,
                result.DegDC,
                result.DegASL,
                result.DegNoiseLevel,
                result.DegRMS,
                result.InsertionGain,
                result.NoiseGain,
                result.MeanDelay,
                result.MinDelay,
                result.MaxDelay,
                result.StdDevDelay,
                result.PESQ_P862_X,
                result.PESQ_P862_X_Corrected,
                config.HardwareAudioLevel,
                config.DegFilePath,
                classification,
                0);
            return new ScoreResult(summaryResult, detailResult);

        }

        /// <summary>
        /// Scores with POLQA. The R level, listening condition and several flags come from the
        /// PolqaSetting when one is loaded, and from config otherwise. In HD sessions the degraded
        /// file may first be up-sampled on disk to 48000 Hz. Any failure inside the try block
        /// yields a zeroed Error result.
        /// </summary>
        public static ScoreResult ScoreP863(ScoreConfig config)
        {
            FileHelpers.CheckFiles(ScoreModel.P863);

            PolqaAnalyzer.PolqaResult p863AnalyzerResult = null;
            bool hadError = false;
            try
            {
                int iSampleRateMode = 1;    // per ITU-T P.863.1, 1=WB, 0=NB
                // Narrowband gives 0, and Wideband or any other value keeps 1. A loaded
                // PolqaSetting overwrites this value further down.
                switch (config.SampleRate)
                {
                    case ScoringSampleRate.Narrowband:
                        iSampleRateMode = 0;
                        break;
                    case ScoringSampleRate.Wideband:
                        iSampleRateMode = 1;
                        break;
                }

                int iHighAccuracyMode = 0;
                // Used only when no PolqaSetting is loaded; the settings path passes
                // setting.HighAccuracyMode instead.
                if (SharedCompnentInfo.Instance.HighAccuracyModeOn)
                {
                    iHighAccuracyMode = 1;
                }
                // As being called above, we're using single-instance Polqa processing with 
                //      an explicit lock locally
                string sRefFilePath = config.RefFilePath.Trim();

                // Only the reference path is trimmed, and a null RefFilePath throws there and ends
                // as an Error result. Up-sampling is considered when either the server-wide HD
                // flag or the session flag is set, and only for degraded files whose name lacks
                // "Channel".
                if (SharedCompnentInfo.Instance.IsHDServer || config.IsHdServerSession)
                {
                    if (!Path.GetFileNameWithoutExtension(config.DegFilePath).Contains("Channel"))
                    {
                        // Splits the extension-less file name on '-', and the loop below matches
                        // the second part against channel numbers. For example, "rec-5551234-up"
                        // gives arr[1] = "5551234". A name with no '-' makes arr[1] throw inside
                        // the loop, and the catch turns that into an Error result.
                        string[] arr = Path.GetFileNameWithoutExtension(config.DegFilePath).Split('-');
                        // upSample here to avoid Auto Fix sample rate when editing transfer destination.
                        if (config.IsHdServerSession && config.SampleRateInt == 48000)  // support WNB to SWB call
                        {
                            // A session that asks for 48000 Hz is up-sampled without consulting
                            // the channel list. ConvertWaveFile leaves files already at 48000 Hz
                            // or above untouched.
                            WaveFileSampleRateHelper.ConvertWaveFile(config.DegFilePath, 48000);
                        }
                        else
                        {
                            // Matching works in both directions: whichever of arr[1] and
                            // NumberCallingFrom is longer must contain the other, and the channel
                            // must run at 48000 Hz. For arr[1] = "15551234" and NumberCallingFrom
                            // = "5551234", the first branch matches. Several matching channels
                            // each call ConvertWaveFile, but only the first call changes the file,
                            // because later calls see a 48000 Hz header.
                            foreach (ChannelDNIS aa in SharedCompnentInfo.Instance.ChannelDNIS)
                            {
                                if (arr[1].Length > aa.NumberCallingFrom.Length)
                                {
                                    if (arr[1].Contains(aa.NumberCallingFrom) && aa.SampleRateInt == 48000)
                                    {
                                        LogTo.Debug("Up-sample:" + config.DegFilePath);
                                        WaveFileSampleRateHelper.ConvertWaveFile(config.DegFilePath, 48000);
                                    }
                                }
                                else if (aa.NumberCallingFrom.Contains(arr[1]) && aa.SampleRateInt == 48000)
                                {
                                    LogTo.Debug("Up-sample:" + config.DegFilePath);
                                    WaveFileSampleRateHelper.ConvertWaveFile(config.DegFilePath, 48000);
                                }
                            }
                        }
                    }
                }

                // PolqaSetting stays null until ReadPolqaSettingsFile loads a valid file. When it
                // is present, it supplies the R level, sample-rate mode, high accuracy mode,
                // reference adjustment, sample-rate conversion and POLQA version in place of the
                // config values.
                var setting = PolqaSetting;
                if (setting != null)
                {
                    // RLevel is compared case-sensitively, and anything other than "L1" or "L2",
                    // including null, gives L3.
                    PolqaAnalyzer.R_LEVEL rLevel = PolqaAnalyzer.R_LEVEL.L3;
                    if (setting.RLevel == "L1")
                    {
                        rLevel = PolqaAnalyzer.R_LEVEL.L1;
                    }
                    else if (setting.RLevel == "L2")
                    {
                        rLevel = PolqaAnalyzer.R_LEVEL.L2;
                    }

                    // The mode computed from config.SampleRate is discarded here. Only a
                    // ListeningCondition of exactly "NB" yields 0, and every other value, such as
                    // "SWB", "WB" or null, yields 1.
                    iSampleRateMode = 1;
                    if (setting.ListeningCondition=="NB")
                    {
                        iSampleRateMode = 0;
                    }
                    else if(setting.ListeningCondition == "SWB")
                    {
                        iSampleRateMode = 1;
                    }

                    // The reference-adjust flag is inverted before it is passed, while
                    // SampleRateConversion is passed as stored.
                    p863AnalyzerResult = analyzer.Analyze(
                        lockObj,
                        config.PKey,
                        sRefFilePath,
                        config.DegFilePath,
                        rLevel,
                        iSampleRateMode,
                        !setting.AutoAdjustReferenceFile,
                        setting.SampleRateConversion,
                        setting.HighAccuracyMode,
                        setting.PolqaVersion);
                }
                else
                {
                    // Without settings, the R level is fixed at L3 and the high accuracy flag
                    // comes from the shared component info.
                    p863AnalyzerResult = analyzer.Analyze(
                        lockObj,
                        config.PKey,
                        sRefFilePath,
                        config.DegFilePath,
                        R_LEVEL.L3,
                        iSampleRateMode,
                        !config.AutoAdjustReferenceFile,
                        config.SampleRateConversionOff,
                        iHighAccuracyMode,
                        config.PolqaVersion
                    );
                }


                hadError = false;
            }
            catch (Exception ex)
            {
                // Only mfMOSLQO and mfAttenuation are set explicitly. Every other field keeps
                // whatever a new PolqaResult holds, and all of them are copied into the detail
                // message below.
                LogTo.Error("ScoreP863", ex);
                hadError = true;
                p863AnalyzerResult = new PolqaAnalyzer.PolqaResult();
                p863AnalyzerResult.mfMOSLQO = 0;
                p863AnalyzerResult.mfAttenuation = 0;
            }

            // The detail message is filled field by field from the analyzer result and config.
            // Score and MOSLQO both start as mfMOSLQO.
            P863DetailResultMessage P863DetailResult = new P863DetailResultMessage(GetMessageHeader());
            P863DetailResult.AttenuationdB = p863AnalyzerResult.mfAttenuation;
            P863DetailResult.AvgDelayMS = p863AnalyzerResult.mfAvgDelay;
            P863DetailResult.CycleNumber = config.CycleNumber;
            P863DetailResult.DegActiveSpeechRatio = p863AnalyzerResult.mfActiveSpeechRatioDeg;
            P863DetailResult.DegLeveldBov = p863AnalyzerResult.mfLevelDegraded;
            P863DetailResult.DegP56PauseLeveldB = p863AnalyzerResult.mfP56PauseLevelDegdB;
            P863DetailResult.DegP56ActiveSpeechLeveldB = p863AnalyzerResult.mfP56ActiveSpeechLevelDegdB;
            P863DetailResult.DegPitchHz = p863AnalyzerResult.mfPitchDegraded;
            P863DetailResult.DegSnrdB = p863AnalyzerResult.mfSnrDegraded;
            P863DetailResult.EstSampleRate = p863AnalyzerResult.mfEstimatedSampleRate;
            P863DetailResult.FileName = config.DegFilePath;
            P863DetailResult.G107Rating = p863AnalyzerResult.mfEModelRValue;
            P863DetailResult.HardwareAudioLevel = config.HardwareAudioLevel;
            P863DetailResult.ITUVersion = p863AnalyzerResult.mfP863Version;
            P863DetailResult.MaxDelayMS = p863AnalyzerResult.mfMaxDelay;
            P863DetailResult.MinDelayMS = p863AnalyzerResult.mfMinDelay;
            P863DetailResult.Mode = p863AnalyzerResult.mulMode;
            P863DetailResult.MOSLQO = p863AnalyzerResult.mfMOSLQO;
            P863DetailResult.RefActiveSpeechRatio = p863AnalyzerResult.mfActiveSpeechRatioRef;
            P863DetailResult.RefLeveldBov = p863AnalyzerResult.mfLevelReference;
            P863DetailResult.RefP56PauseLeveldB = p863AnalyzerResult.mfP56PauseLevelRefdB;
            P863DetailResult.RefP56ActiveSpeechLeveldB = p863AnalyzerResult.mfP56ActiveSpeechLevelRefdB;
            P863DetailResult.RefPitchHz = p863AnalyzerResult.mfPitchReference;
            P863DetailResult.RefSnrdB = p863AnalyzerResult.mfSnrReference;
            P863DetailResult.ResamplingApplied = p863AnalyzerResult.miResamplingApplied;
            P863DetailResult.SampleRateHz = p863AnalyzerResult.mulSampleRate;
            P863DetailResult.Score = p863AnalyzerResult.mfMOSLQO;
            P863DetailResult.TimeStampUTC = config.TimeStampUTC;
            P863DetailResult.TransferDirection = config.TransferDirection;
            P863DetailResult.Version = p863AnalyzerResult.mfVersion;
            P863DetailResult.SWBLevelAlignment = config.AutoAdjustReferenceFile;
            

            if (!hadError)  // don't apply corrections for the error condition - no meaning.
            {
                // CorrectMOS receives the whole detail message together with the correction flags
                // and the delay threshold from config. The Score and Classification read
                // afterwards are taken from that message.
                P863ScoreCorrector.CorrectMOS(
                    config.CorrectCorrelation,
                    config.CorrectSilence,
                    config.CorrectDelay,
                    config.DelayThresholdSeconds,
                    P863DetailResult);
            }
            else
            {
                // update only the classification if error.
                P863DetailResult.Classification = AudioClassification.Error;
            }

            // This runs after correction and on the error path alike. An error score of 0 never
            // contains "1.007", so Error survives.
            AudioClassification classification = ChangeScoreClassification(P863DetailResult.Score,P863DetailResult.Classification);
            // Writing the classification back keeps the summary below and the returned detail
            // message in agreement.
            P863DetailResult.Classification = classification;

            // The summary copies its score, attenuation and classification from the detail
            // message, so it reflects whatever the correction step left there.
            P863SummaryResultMessage p863SummaryResultMessage = new P863SummaryResultMessage(
                P863DetailResult.Header,  // inherited from detail result.
                P863DetailResult.CycleNumber,
                P863DetailResult.TimeStampUTC,
                P863DetailResult.TransferDirection,
                P863DetailResult.Score,
                P863DetailResult.AttenuationdB,
                P863DetailResult.HardwareAudioLevel,
                P863DetailResult.FileName,
                P863DetailResult.Classification,
                0);

            return new ScoreResult(p863SummaryResultMessage, P863DetailResult);

        }

        //For score with rlevel and highaccuracymode
        public static ScoreResult ScoreP863(ScoreConfig config, string rlevel, int highaccuracymode)
        {
            // This overload takes the R level and high accuracy mode from its arguments and
            // ignores any loaded PolqaSetting. It also skips HD up-sampling and passes the
            // reference path untrimmed. After analysis it follows the same fill, correct and
            // classify steps as the one-argument overload.
            FileHelpers.CheckFiles(ScoreModel.P863);

            PolqaAnalyzer.PolqaResult p863AnalyzerResult = null;
            bool hadError = false;
            try
            {
                int iSampleRateMode = 1;    // per ITU-T P.863.1, 1=WB, 0=NB
                // Narrowband gives 0, and Wideband or any other value gives 1.
                switch (config.SampleRate)
                {
                    case ScoringSampleRate.Narrowband:
                        iSampleRateMode = 0;
                        break;
                    case ScoringSampleRate.Wideband:
                        iSampleRateMode = 1;
                        break;
                }

               
                //added user defined to pass in to the analyze method
                PolqaAnalyzer.R_LEVEL rLevel = PolqaAnalyzer.R_LEVEL.L3;
                // The comparison is case-sensitive. "L1" and "L2" select their levels, and any
                // other string, including null, falls to L3.
                switch (rlevel)
                {
                    case "L1":
                        rLevel = PolqaAnalyzer.R_LEVEL.L1;
                        break;
                    case "L2":
                        rLevel = PolqaAnalyzer.R_LEVEL.L2;
                        break;
                    case "L3":
                        rLevel = PolqaAnalyzer.R_LEVEL.L3;
                        break;
                    default:
                        rLevel = PolqaAnalyzer.R_LEVEL.L3;
                        break;
                }

            
                // highaccuracymode is passed through as received, and the reference-adjust flag is
                // inverted as in the other overload.
                p863AnalyzerResult = analyzer.Analyze(
                    lockObj,
                    config.PKey,
                    config.RefFilePath,
                    config.DegFilePath,
                    rLevel,
                    iSampleRateMode,
                    !config.AutoAdjustReferenceFile,
                    config.SampleRateConversionOff,
                    highaccuracymode,
                    config.PolqaVersion);

                hadError = false;
            }
            catch (Exception ex)
            {
                LogTo.Error("ScoreP862", ex);
                hadError = true;
                p863AnalyzerResult = new PolqaAnalyzer.PolqaResult();
                p863AnalyzerResult.mfMOSLQO = 0;
                p863AnalyzerResult.mfAttenuation = 0;
            }

            P863DetailResultMessage P863DetailResult = new P863DetailResultMessage(GetMessageHeader());
            P863DetailResult.AttenuationdB = p863AnalyzerResult.mfAttenuation;
            P863DetailResult.AvgDelayMS = p863AnalyzerResult.mfAvgDelay;
            P863DetailResult.CycleNumber = config.CycleNumber;
            P863DetailResult.DegActiveSpeechRatio = p863AnalyzerResult.mfActiveSpeechRatioDeg;
            P863DetailResult.DegLeveldBov = p863AnalyzerResult.mfLevelDegraded;
            P863DetailResult.DegP56PauseLeveldB = p863AnalyzerResult.mfP56PauseLevelDegdB;
            P863DetailResult.DegP56ActiveSpeechLeveldB = p863AnalyzerResult.mfP56ActiveSpeechLevelDegdB;
            P863DetailResult.DegPitchHz = p863AnalyzerResult.mfPitchDegraded;
            P863DetailResult.DegSnrdB = p863AnalyzerResult.mfSnrDegraded;
            P863DetailResult.EstSampleRate = p863AnalyzerResult.mfEstimatedSampleRate;
            P863DetailResult.FileName = config.DegFilePath;
            P863DetailResult.G107Rating = p863AnalyzerResult.mfEModelRValue;
            P863DetailResult.HardwareAudioLevel = config.HardwareAudioLevel;
            P863DetailResult.ITUVersion = p863AnalyzerResult.mfP863Version;
            P863DetailResult.MaxDelayMS = p863AnalyzerResult.mfMaxDelay;
            P863DetailResult.MinDelayMS = p863AnalyzerResult.mfMinDelay;
            P863DetailResult.Mode = p863AnalyzerResult.mulMode;
            P863DetailResult.MOSLQO = p863AnalyzerResult.mfMOSLQO;
            P863DetailResult.RefActiveSpeechRatio = p863AnalyzerResult.mfActiveSpeechRatioRef;
            P863DetailResult.RefLeveldBov = p863AnalyzerResult.mfLevelReference;
            P863DetailResult.RefP56PauseLeveldB = p863AnalyzerResult.mfP56PauseLevelRefdB;
            P863DetailResult.RefP56ActiveSpeechLeveldB = p863AnalyzerResult.mfP56ActiveSpeechLevelRefdB;
            P863DetailResult.RefPitchHz = p863AnalyzerResult.mfPitchReference;
            P863DetailResult.RefSnrdB = p863AnalyzerResult.mfSnrReference;
            P863DetailResult.ResamplingApplied = p863AnalyzerResult.miResamplingApplied;
            P863DetailResult.SampleRateHz = p863AnalyzerResult.mulSampleRate;
            P863DetailResult.Score = p863AnalyzerResult.mfMOSLQO;
            P863DetailResult.TimeStampUTC = config.TimeStampUTC;
            P863DetailResult.TransferDirection = config.TransferDirection;
            P863DetailResult.Version = p863AnalyzerResult.mfVersion;
            P863DetailResult.SWBLevelAlignment = config.AutoAdjustReferenceFile;


            if (!hadError)  // don't apply corrections for the error condition - no meaning.
            {
                P863ScoreCorrector.CorrectMOS(
                    config.CorrectCorrelation,
                    config.CorrectSilence,
                    config.CorrectDelay,
                    config.DelayThresholdSeconds,
                    P863DetailResult);
            }
            else
            {
                // update only the classification if error.
                P863DetailResult.Classification = AudioClassification.Error;
            }

            // Same post-correction check as the one-argument overload. An Error from the catch
            // path stays Error, because a score of 0 formats as "0".
            AudioClassification classification = ChangeScoreClassification(P863DetailResult.Score, P863DetailResult.Classification);
            P863DetailResult.Classification = classification;

            P863SummaryResultMessage p863SummaryResultMessage = new P863SummaryResultMessage(
                P863DetailResult.Header,  // inherited from detail result.
                P863DetailResult.CycleNumber,
                P863DetailResult.TimeStampUTC,
                P863DetailResult.TransferDirection,
                P863DetailResult.Score,
                P863DetailResult.AttenuationdB,
                P863DetailResult.HardwareAudioLevel,
                P863DetailResult.FileName,
                P863DetailResult.Classification,
                0);

            return new ScoreResult(p863SummaryResultMessage, P863DetailResult);

        }

        // fake score for development, faking a random score. 
        public static ScoreResult FakeScoreP863(ScoreConfig config)
        {
            // Every measurement, including the score, is a random value in [0, 1). Cycle number,
            // file name, hardware level and timestamp come from config, the transfer direction is
            // always Uplink and the sample rate is 8000. No analyzer runs and no audio file is
            // read.
            P863DetailResultMessage P863DetailResult = new P863DetailResultMessage(GetMessageHeader());
            Random rand = new Random();
            P863DetailResult.AttenuationdB = GetNextFloat(rand);
            P863DetailResult.AvgDelayMS = GetNextFloat(rand);
            P863DetailResult.Classification = AudioClassification.Normal;
            P863DetailResult.CycleNumber = config.CycleNumber;
            P863DetailResult.DegActiveSpeechRatio = GetNextFloat(rand);
            P863DetailResult.DegLeveldBov = GetNextFloat(rand);
            P863DetailResult.DegP56PauseLeveldB = GetNextFloat(rand);
            P863DetailResult.DegP56ActiveSpeechLeveldB = GetNextFloat(rand);
            P863DetailResult.DegPitchHz = GetNextFloat(rand);
            P863DetailResult.DegSnrdB = GetNextFloat(rand);
            P863DetailResult.EstSampleRate = GetNextFloat(rand);
            P863DetailResult.FileName = config.DegFilePath;
            P863DetailResult.G107Rating = GetNextFloat(rand);
            P863DetailResult.HardwareAudioLevel = config.HardwareAudioLevel;
            P863DetailResult.ITUVersion = GetNextFloat(rand);
            P863DetailResult.MaxDelayMS = GetNextFloat(rand);
            P863DetailResult.MinDelayMS = GetNextFloat(rand);
            P863DetailResult.Mode = 1;
            P863DetailResult.MOSLQO = GetNextFloat(rand);
            P863DetailResult.RefActiveSpeechRatio = GetNextFloat(rand);
            P863DetailResult.RefLeveldBov = GetNextFloat(rand);
            P863DetailResult.RefP56PauseLeveldB = GetNextFloat(rand);
            P863DetailResult.RefP56ActiveSpeechLeveldB = GetNextFloat(rand);
            P863DetailResult.RefPitchHz = GetNextFloat(rand);
            P863DetailResult.RefSnrdB = GetNextFloat(rand);
            P863DetailResult.ResamplingApplied = 0;
            P863DetailResult.SampleRateHz = 8000;
            P863DetailResult.Score = P863DetailResult.MOSLQO;
            P863DetailResult.TimeStampUTC = config.TimeStampUTC;
            P863DetailResult.TransferDirection = AudioTransferDirection.Uplink;
            P863DetailResult.Version = GetNextFloat(rand);


            // Unlike the real P.863 paths, the summary gets its own header rather than the one
            // from the detail message.
            P863SummaryResultMessage p863SummaryResultMessage = new P863SummaryResultMessage(
                GetMessageHeader(),
                P863DetailResult.CycleNumber,
                P863DetailResult.TimeStampUTC,
                P863DetailResult.TransferDirection,
                P863DetailResult.Score,
                P863DetailResult.AttenuationdB,
                P863DetailResult.HardwareAudioLevel,
                P863DetailResult.FileName,
                P863DetailResult.Classification,
                0);

            // Temporary - simulate some time passing to score (for table column width testing).
            Thread.Sleep(1000);

            // The one-second Thread.Sleep above blocks the calling thread before the result is
            // returned.
            return new ScoreResult(p863SummaryResultMessage, P863DetailResult);
        }

        private static float GetNextFloat(Random rand)
        {
            // NextDouble returns values from 0 inclusive to 1 exclusive, so each fake measurement
            // lies in that range.
            return (float)rand.NextDouble();
        }

        private static MessageHeader GetMessageHeader()
        {

            // A fresh header is built on each call and stamped with the shared component clock;
            // the other constructor arguments are fixed.
            MessageHeader msgHeader = new MessageHeader(0, SharedCompnentInfo.Instance.NomadDateTimeUtc, false, 0, 0, 0);

            return msgHeader;
        }

        /// <summary>
        /// Changes the score classification according the business requirement.
        /// </summary>
        /// <param name="mosscore">The MOS score</param>
        /// <param name="classification">The Audio Classification</param>
        /// <returns></returns>
        private static AudioClassification ChangeScoreClassification(double mosscore, AudioClassification classification)
        {
            // The check works on the double's default text form rather than its numeric value. Any
            // score whose text contains "1.007" is reclassified, so 1.0072 becomes Error, while
            // 1.006 or 0 keep the incoming classification.
            if (mosscore.ToString().Contains("1.007"))
            {
                return AudioClassification.Error;
            }
            return classification;
        }


        /// <summary>
        /// Calculate the Perceptual Objective Listening Quality(POLQA) value for 
        /// voice over fixed and wireless telephony networks.
        /// The MOS-LQO (Mean Opinion Score - Listening Quality Objective) value ranges from 1-5.
        /// Anything above 4 is considered normal listening quality.  typical VoIP around 3.5 or lower.
        /// </summary>
        /// <param name="config">Input parameters.  see ScoreConfig</param>
        /// <returns>ScoreResult</returns>
        public static ScoreResult GetKrakenProductionVerificationScore(ScoreConfig config)
        {
            // Runs POLQA with a dedicated Analyzer instance but the shared lock, a fixed R level
            // of L2 and a shorter Analyze overload. The sample-rate mode defaults to 0 here, so a
            // SampleRate other than Narrowband or Wideband is scored with mode 0.
            // AutoAdjustReferenceFile is passed as is rather than inverted as in ScoreP863. The
            // result never goes through ChangeScoreClassification.
            FileHelpers.CheckFiles(ScoreModel.P863);

            PolqaAnalyzer.PolqaResult p863AnalyzerResult = null;
            bool hadError = false;
            try
            {

                // Calculate the MOS in PolqaAnalyzer object
                Analyzer polqa = new Analyzer();

                int sampleRateMode = 0;    // Per ITU-T P.863.1, 1=WB, 0=NB
                switch (config.SampleRate)
                {
                    case ScoringSampleRate.Narrowband:
                        sampleRateMode = 0;
                        break;
                    case ScoringSampleRate.Wideband:
                        sampleRateMode = 1;
                        break;
                }

                /**		Input Parameters are:
                 *		* Reference : File path and name string of the reference speech file in 16 Bit (wav) format
                 *		* Degraded: File path and name string of the processed/degraded speech file in 16 Bit (wav) format
                 *		* nSampleRateMode:  0 = Narrowband (where the test files are at 8 kHz sample rate)
                 *                          1 = Wideband (where the test files are at 16 kHz sample rate)
                 */
                // Analyze is called with the shared lock object so only one Polqa processing runs at a time.
                p863AnalyzerResult = polqa.Analyze(
                    lockObj,
                    config.PKey,
                    config.RefFilePath,
                    config.DegFilePath,
                    R_LEVEL.L2,
                    sampleRateMode,
                    config.AutoAdjustReferenceFile
                );

                hadError = false;
            }
            catch (Exception ex)
            {
                // The failure path mirrors ScoreP863: score and attenuation are zero, the
                // classification is Error and no correction runs.
                LogTo.Error("ScoreP863 for KrakenProductionVerification: ", ex);
                hadError = true;
                p863AnalyzerResult = new PolqaAnalyzer.PolqaResult();
                p863AnalyzerResult.mfMOSLQO = 0;
                p863AnalyzerResult.mfAttenuation = 0;
            }
           
            // Fill the GetP863 return values
            P863DetailResultMessage P863DetailResult = new P863DetailResultMessage(GetMessageHeader());
            P863DetailResult.AttenuationdB = p863AnalyzerResult.mfAttenuation;
            P863DetailResult.AvgDelayMS = p863AnalyzerResult.mfAvgDelay;
            P863DetailResult.CycleNumber = config.CycleNumber;
            P863DetailResult.DegActiveSpeechRatio = p863AnalyzerResult.mfActiveSpeechRatioDeg;
            P863DetailResult.DegLeveldBov = p863AnalyzerResult.mfLevelDegraded;
            P863DetailResult.DegP56PauseLeveldB = p863AnalyzerResult.mfP56PauseLevelDegdB;
            P863DetailResult.DegP56ActiveSpeechLeveldB = p863AnalyzerResult.mfP56ActiveSpeechLevelDegdB;
            P863DetailResult.DegPitchHz = p863AnalyzerResult.mfPitchDegraded;
            P863DetailResult.DegSnrdB = p863AnalyzerResult.mfSnrDegraded;
            P863DetailResult.EstSampleRate = p863AnalyzerResult.mfEstimatedSampleRate;
            P863DetailResult.FileName = config.DegFilePath;
            P863DetailResult.G107Rating = p863AnalyzerResult.mfEModelRValue;
            P863DetailResult.HardwareAudioLevel = config.HardwareAudioLevel;
            P863DetailResult.ITUVersion = p863AnalyzerResult.mfP863Version;
            P863DetailResult.MaxDelayMS = p863AnalyzerResult.mfMaxDelay;
            P863DetailResult.MinDelayMS = p863AnalyzerResult.mfMinDelay;
            P863DetailResult.Mode = p863AnalyzerResult.mulMode;
            P863DetailResult.MOSLQO = p863AnalyzerResult.mfMOSLQO;
            P863DetailResult.RefActiveSpeechRatio = p863AnalyzerResult.mfActiveSpeechRatioRef;
            P863DetailResult.RefLeveldBov = p863AnalyzerResult.mfLevelReference;
            P863DetailResult.RefP56PauseLeveldB = p863AnalyzerResult.mfP56PauseLevelRefdB;
            P863DetailResult.RefP56ActiveSpeechLeveldB = p863AnalyzerResult.mfP56ActiveSpeechLevelRefdB;
            P863DetailResult.RefPitchHz = p863AnalyzerResult.mfPitchReference;
            P863DetailResult.RefSnrdB = p863AnalyzerResult.mfSnrReference;
            P863DetailResult.ResamplingApplied = p863AnalyzerResult.miResamplingApplied;
            P863DetailResult.SampleRateHz = p863AnalyzerResult.mulSampleRate;
            P863DetailResult.Score = p863AnalyzerResult.mfMOSLQO;
            P863DetailResult.TimeStampUTC = config.TimeStampUTC;
            P863DetailResult.TransferDirection = config.TransferDirection;
            P863DetailResult.Version = p863AnalyzerResult.mfVersion;
            P863DetailResult.SWBLevelAlignment = config.AutoAdjustReferenceFile;

            if (!hadError)  // don't apply corrections for the error condition - no meaning.
            {
                P863ScoreCorrector.CorrectMOS(
                    config.CorrectCorrelation,
                    config.CorrectSilence,
                    config.CorrectDelay,
                    config.DelayThresholdSeconds,
                    P863DetailResult);
            }
            else
            {
                // update only the classification if error.
                P863DetailResult.Classification = AudioClassification.Error;
            }

            // Create a summary result
            P863SummaryResultMessage p863SummaryResultMessage = new P863SummaryResultMessage(
                P863DetailResult.Header,  // inherited from detail result.
                P863DetailResult.CycleNumber,
                P863DetailResult.TimeStampUTC,
                P863DetailResult.TransferDirection,
                P863DetailResult.Score,
                P863DetailResult.AttenuationdB,
                P863DetailResult.HardwareAudioLevel,
                P863DetailResult.FileName,
                P863DetailResult.Classification,
                0);

            return new ScoreResult(p863SummaryResultMessage, P863DetailResult);
        }

        /// <summary>
        /// Loads PolqaSettings.json from the process's current working directory. A missing file, a
        /// read failure or invalid JSON all leave data null. Each call therefore replaces any
        /// earlier setting, and a failed read sends ScoreP863 back to the config values.
        /// </summary>
        public static void ReadPolqaSettingsFile()
        {
            PolqaSetting data = null;
            try
            {
                string settingpath = "PolqaSettings.json";
                if (File.Exists(settingpath))
                {
                    string jdata = File.ReadAllText(settingpath);
                    try
                    {
                        // Deserialization errors are logged separately from file access errors,
                        // but both end with a null setting.
                        data = JsonConvert.DeserializeObject<PolqaSetting>(jdata);
                    }
                    catch (Exception ex)
                    {
                        LogTo.Error("Error occured while reading the data from file", ex);
                    }

                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Polqa Settings Read error:", ex);

            }

            // Assigned outside both try blocks, so the property always reflects the latest call,
            // including a null one.
            PolqaSetting = data;
        }

        /// <summary>
        /// Read by the one-argument ScoreP863 on every call. Because the property is static, one
        /// loaded setting applies to all scoring in the process.
        /// </summary>
        private static PolqaSetting PolqaSetting { get; set; }
    }

    /// <summary>
    /// Shape of PolqaSettings.json, which Json.NET fills through the public setters. ScoreP863
    /// compares RLevel and ListeningCondition as exact strings.
    /// </summary>
    public class PolqaSetting
    {
        /// <summary>
        /// Passed straight to Analyze as its high accuracy argument.
        /// </summary>
        public int HighAccuracyMode { get; set; }

        /// <summary>
        /// ScoreP863 passes the inverse of this flag to Analyze.
        /// </summary>
        public bool AutoAdjustReferenceFile { get; set; }

        public string RLevel { get; set; }

        public bool SampleRateConversion { get; set; }

        public string PolqaVersion { get; set; }

        /// <summary>
        /// Only "NB" selects sample-rate mode 0; any other value, or a missing field, selects 1.
        /// </summary>
        public string ListeningCondition { get; set; }
    }
}
