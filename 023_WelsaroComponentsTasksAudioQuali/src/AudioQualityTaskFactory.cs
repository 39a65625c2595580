/*
 * Builds audio quality task objects from channel descriptors. The info-based CreateTasks forwards
 * to the main CreateTasks. The main CreateTasks gives every descriptor the same RuntimeSettings
 * instance, groups descriptors whose task descriptors are compatible, and makes one task per
 * group, choosing the task class from the first descriptor's TaskType. CreateAudioQualityTask
 * instead builds a single task from a given descriptor and list, with no grouping and no runtime
 * settings assignment. Two task descriptors are compatible when they have the same runtime type,
 * external device and cycle count, neither is PTT, and, for full duplex, they also share scenario
 * and device role.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.AudioServer;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public static class AudioQualityTaskFactory
    {        
        public static List<IAudioQualityTask> CreateTasks(AudioQualityTaskManagerInfo info)
        {
            try
            {
                // The fields of the info object are passed through positionally, in the overload's
                // parameter order.
                return CreateTasks(info.AudioServerInfo,
                    info.ChannelDescriptors,
                    info.LandlineSettings,
                    info.SessionGuid,
                    info.CampaignGuid,
                    info.SessionGuid,
                    info.RuntimeSettings);                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }        

        public static List<IAudioQualityTask> CreateTasks(AudioServerInfo audioServerInfo, 
                                                           List<AudioQualityChannelDescriptor> channelDescriptors,
                                                           TelephonySettings landlineSettings,                                                                                                                             
                                                           Guid sessionGuid, 
                                                           Guid campaignGuid,
                                                           object  scoringLock,
                                                           RuntimeSettings runtimeSettings)
        {
            try
            {                   
                var tasks = new List<IAudioQualityTask>();
                
                foreach(var descriptor in channelDescriptors)
                {
                    // Every descriptor gets the same RuntimeSettings reference, replacing the one
                    // its constructor created, so a later change through any descriptor is seen by
                    // all of them.
                    descriptor.RuntimeConfigurationSettings = runtimeSettings;
                }
                                                
                var groupedChannels = GroupEqualChannels(channelDescriptors);

                //Create a main task per grouped channel
                foreach(var group in groupedChannels)
                {
                    // GroupEqualChannels never adds an empty group, so this check is only a guard
                    // before group[0] is read.
                    if (group.Count > 0)
                    {
                        // The task class is chosen from the first descriptor alone. Other members
                        // of a group match it on runtime type, device and cycle count. PTT and
                        // full-duplex tasks are not given landline settings, and only the mobile
                        // task receives the audio server info.
                        switch (group[0].TaskDescriptor.TaskType)
                        {
                            case TaskType.AQ_PTT:
                                tasks.Add(new PTTAQTask(group[0].TaskDescriptor,
                                    group,
                                    sessionGuid,
                                    campaignGuid,
                                    scoringLock));
                                break;
                            case TaskType.AQ_FULL_DUPLEX:
                                tasks.Add(new FullDuplexAQTask(group[0].TaskDescriptor,
                                    group,
                                    sessionGuid,
                                    campaignGuid,
                                    scoringLock));
                                break;
                            case TaskType.AQ_BASE:
                                tasks.Add(new BaseAQTask(group[0].TaskDescriptor,
                                    group,
                                    landlineSettings,
                                    sessionGuid,
                                    campaignGuid,
                                    scoringLock));
                                break;
                            case TaskType.AQ_MOBILE:
                                tasks.Add(new MobileAQTask(audioServerInfo, group[0].TaskDescriptor,
                                    group,
                                    landlineSettings,
                                    sessionGuid,
                                    campaignGuid,
                                    scoringLock));
                                break;
                            case TaskType.AQ_SOURCE_ONLY:
                                tasks.Add(new SourceOnlyAQTask(group[0].TaskDescriptor,
                                    group,
                                    landlineSettings,
                                    sessionGuid,
                                    campaignGuid,
                                    scoringLock));
                                break;
                            case TaskType.AQ_RECORD_ONLY:
                                tasks.Add(new RecordOnlyAQTask(group[0].TaskDescriptor,
                                    group,
                                    landlineSettings,
                                    sessionGuid,
                                    campaignGuid,
                                    scoringLock));
                                break;
                            // A group with an unrecognised task type produces no task and is
                            // dropped without notice, so the returned list can be shorter than the
                            // group count.
                            default:
                                break;
                        }
                    }
                }

                return tasks;
            }
            catch(Exception ex)
            {
                throw ex;
            }            
        }

        /// <summary>
        /// Unlike CreateTasks, this overload neither groups the descriptors nor assigns runtime
        /// settings. It returns null when the task type has no case.
        /// </summary>
        public static IAudioQualityTask CreateAudioQualityTask(AudioServerInfo audioServerInfo,
                                                               TaskDescriptor taskDescriptor,
                                                               List<AudioQualityChannelDescriptor> channelDescriptors, 
                                                               TelephonySettings landlineSettings,                                                                                                                              
                                                               Guid sessionGuid, 
                                                               Guid campaignGuid,
                                                               object scoringLock)
        {
            try
            {
                switch (taskDescriptor.TaskType)
                {
                    case TaskType.AQ_PTT:
                        return new PTTAQTask(taskDescriptor,
                            channelDescriptors,
                            sessionGuid,
                            campaignGuid,
                            scoringLock);
                    case TaskType.AQ_FULL_DUPLEX:
                        return new FullDuplexAQTask(taskDescriptor,
                            channelDescriptors,
                            sessionGuid,
                            campaignGuid,
                            scoringLock);
                    case TaskType.AQ_MOBILE:
                        return new MobileAQTask(audioServerInfo, 
                            taskDescriptor,
                            channelDescriptors,
                            landlineSettings,
                            sessionGuid,
                            campaignGuid,
                            scoringLock);
                    case TaskType.AQ_BASE:
                         return new BaseAQTask(taskDescriptor,
                            channelDescriptors,
                            landlineSettings,
                            sessionGuid,
                            campaignGuid,
                            scoringLock);
                    case TaskType.AQ_SOURCE_ONLY:
                        return new SourceOnlyAQTask(taskDescriptor,
                           channelDescriptors,
                           landlineSettings,
                           sessionGuid,
                           campaignGuid,
                           scoringLock);
                    case TaskType.AQ_RECORD_ONLY:
                        return new RecordOnlyAQTask(taskDescriptor,
                           channelDescriptors,
                           landlineSettings,
                           sessionGuid,
                           campaignGuid,
                           scoringLock);  
                    default:                                                
                        return null;                                            
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Sorts descriptors into AQTask groups based on whether they are equal (basically a grouping based on some select criteria)
        /// </summary>
        private static List<List<AudioQualityChannelDescriptor>> GroupEqualChannels(List<AudioQualityChannelDescriptor> descriptors)
        {
            // Grouping is first-fit in input order. Each descriptor joins the first group whose
            // head descriptor matches; otherwise it starts a new group. For example, A (full
            // duplex, device X, 10 cycles), then B (PTT), then C (same as A) gives groups [A, C]
            // and [B].
            try
            {
                var channelGroups = new List<List<AudioQualityChannelDescriptor>>();

                // An empty input gives an empty group list, so CreateTasks then returns no tasks.
                if (descriptors.Count == 0)
                {
                    return channelGroups;
                }

                // A single descriptor becomes its own group without the AQTaskDescriptor check
                // that the loop applies. It is kept even when its task descriptor is of another
                // type.
                if (descriptors.Count == 1)
                {
                    channelGroups.Add(new List<AudioQualityChannelDescriptor>(descriptors));
                    return channelGroups;
                }

                for (int i = 0; i < descriptors.Count; i++)
                {
                    AudioQualityChannelDescriptor descriptor = descriptors[i];

                    // When there are two or more descriptors, any descriptor whose TaskDescriptor
                    // is not an AQTaskDescriptor is left out of every group, and so gets no task.
                    AQTaskDescriptor taskDescriptor = descriptor.TaskDescriptor as AQTaskDescriptor;

                    if (taskDescriptor != null)
                    {
                        if (channelGroups.Count > 0)
                        {
                            bool foundGroup = false;

                            foreach (List<AudioQualityChannelDescriptor> group in channelGroups)
                            {
                                if (group.Count > 0)
                                {
                                    // A descriptor is compared only with a group's first member,
                                    // never with the later ones.
                                    AQTaskDescriptor groupTaskDescriptor = group[0].TaskDescriptor as AQTaskDescriptor;

                                    if (AreTaskDescriptorsEqual(taskDescriptor, groupTaskDescriptor))
                                    {
                                        group.Add(descriptor);
                                        foundGroup = true;
                                        break;
                                    }
                                }
                            }

                            //create a new group
                            if (!foundGroup)
                            {
                                var newGroup = new List<AudioQualityChannelDescriptor>();
                                newGroup.Add(descriptor);
                                channelGroups.Add(newGroup);
                            }
                        }
                        else
                        {
                            //create a new group
                            var newGroup = new List<AudioQualityChannelDescriptor>();
                            newGroup.Add(descriptor);
                            channelGroups.Add(newGroup);
                        }
                    }
                }

                return channelGroups;
            }
            catch(Exception ex)
            {
                throw ex;
            }            
        }        

        /// <summary>
        /// Throws on a null argument. Otherwise it returns true only when every check below passes.
        /// </summary>
        private static bool AreTaskDescriptorsEqual(AQTaskDescriptor task1, AQTaskDescriptor task2)
        {
            try
            {
                if (task1 == null)
                {
                    throw new ArgumentException("Parameter cannot be null", "task1");
                }

                if (task2 == null)
                {
                    throw new ArgumentException("Parameter cannot be null", "task2");
                }

                // Runtime types are compared, so two descriptors of different derived descriptor
                // classes never share a group.
                if (task1.GetType() != task2.GetType())
                {
                    return false;
                }

                if (task1.SelectedExternalDevice != task2.SelectedExternalDevice)
                {
                    return false;
                }

                if (task1.CycleCount != task2.CycleCount)
                {
                    return false;
                }

                //Get specific PTT can only be in a single group
                if(task1 is AQPTTTaskDescriptor || task2 is AQPTTTaskDescriptor)
                {
                    return false;
                }

                // Because the types are equal, both are full duplex or neither is, and only
                // full-duplex pairs get the extra scenario and role checks.
                if (task1 is AQFullDuplexTaskDescriptor &&
                    task2 is AQFullDuplexTaskDescriptor)
                {
                    AQFullDuplexTaskDescriptor fdTask1 = task1 as AQFullDuplexTaskDescriptor;
                    AQFullDuplexTaskDescriptor fdTask2 = task2 as AQFullDuplexTaskDescriptor;

                    //A device cannot have two roles for the full duplex task a phoneis always a phone
                    if (fdTask1.Scenario != fdTask2.Scenario)
                    {
                        return false;
                    }

                    if (fdTask1.DeviceRole != fdTask2.DeviceRole)
                    {
                        return false;
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

            // Any other same-type pair with matching device and cycle count counts as equal.
            return true;
        }                
    }
}
