/*
 * A state machine for a grunt's sensor that callers poll through CheckSensor. The first poll
 * copies the grunt's sensor range, position, size and origin into a reusable sweep work event and
 * queues it at medium priority. The worker's completion callback then sets the state to complete.
 * On the next poll, the components in the sensed cells are sorted into HealthyComponents and
 * UnhealthyComponents, and the result is reported as ECHO or NO_ECHO. NO_ECHO starts a new sweep
 * cycle on the following poll, while ECHO stays until Reset is called.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace LanneNix
{
    public class Sensor
    {
        public static float SENSOR_RANGE = -4.0f;

        /// <summary>
        /// The progress states are 0 to 2 and the two result states are 3 and 4; CheckSensor
        /// returns whichever is current.
        /// </summary>
        public const int SWEEP_STATE_SENSOR_SWEEP_NOT_STARTED = 0;
        public const int SWEEP_STATE_SENSOR_SWEEP_IN_PROGRESS = 1;
        public const int SWEEP_STATE_SENSOR_SWEEP_COMPLETE = 2;

        public const int SWEEP_STATE_SENSOR_ECHO = 3;
        public const int SWEEP_STATE_SENSOR_NO_ECHO = 4;
        

        /// <summary>
        /// The request, event and callback are built once and reused for every sweep.
        /// </summary>
        private WorkRequest sweepWorkRequest;
        private WorkEventSensorSweep sensorSweep;
        private WorkCompleteCallback sensorSweepComplete;

        private Grunt grunt;

        /// <summary>
        /// One bit per component Id, so each component is listed at most once per classification.
        /// </summary>
        private BitArray uniqueComponents;

        public Sensor(Grunt grunt)
        {
            // Sized by IdFactory.MAX_ID_COUNT, so every sensed component Id must be below that
            // count.
            uniqueComponents = new BitArray(IdFactory.MAX_ID_COUNT);
            
            HealthyComponents = new List<GameMapComponent>();
            HealthyComponents.Capacity = 20;
            UnhealthyComponents = new List<GameMapComponent>();
            UnhealthyComponents.Capacity = 20;
            SweepState = Sensor.SWEEP_STATE_SENSOR_SWEEP_NOT_STARTED;

            this.grunt = grunt;

            // These values are copied again before each sweep is queued, so the ones set here only
            // matter until the first sweep.
            sensorSweep = new WorkEventSensorSweep();
            sensorSweep.SensorSizeMultiplier = grunt.GruntAttributes.SensorRange;
            sensorSweep.Position = grunt.Position;
            sensorSweep.Size = grunt.GameMapComponentAttributes.Size;
            sensorSweep.Origin = grunt.Origin;
                        

            sweepWorkRequest = new WorkRequest();
            sweepWorkRequest.WorkEvent = sensorSweep;
            sensorSweepComplete = new WorkCompleteCallback(SensorSweepComplete);
            sweepWorkRequest.WorkCompleteCallback = sensorSweepComplete;
        }

        public List<GameMapComponent> HealthyComponents
        {
            get;
            set;
        }

        public List<GameMapComponent> UnhealthyComponents
        {
            get;
            set;
        }

        public int SweepState
        {
            get;
            set;
        }

        /// <summary>
        /// Assigned as the WorkRequest's completion callback; the next CheckSensor picks up the
        /// COMPLETE state.
        /// </summary>
        public void SensorSweepComplete()
        {
            SweepState = SWEEP_STATE_SENSOR_SWEEP_COMPLETE;
        }

        /// <summary>
        /// Starts a new sweep cycle on the next poll; this is how a caller leaves the ECHO state.
        /// </summary>
        public void Reset()
        {
            SweepState = Sensor.SWEEP_STATE_SENSOR_SWEEP_NOT_STARTED;
        }

        /// <summary>
        /// IN_PROGRESS and ECHO have no case, so polling in those states only returns them.
        /// </summary>
        public int CheckSensor()
        {
            switch (SweepState)
            {
                case SWEEP_STATE_SENSOR_SWEEP_NOT_STARTED:
                    // The state moves to IN_PROGRESS before queuing, so later polls do not queue
                    // the same request twice.
                    SweepState = SWEEP_STATE_SENSOR_SWEEP_IN_PROGRESS;
                        sensorSweep.SensorSizeMultiplier = grunt.GruntAttributes.SensorRange;
                        sensorSweep.Position = grunt.Position;
                        sensorSweep.Size = grunt.GameMapComponentAttributes.Size;
                        sensorSweep.Origin = grunt.Origin;
                        Worker.AddMediumPriorityRequest(sweepWorkRequest);
                        break;
                case SWEEP_STATE_SENSOR_NO_ECHO:
                    SweepState = SWEEP_STATE_SENSOR_SWEEP_NOT_STARTED;
                    break;
                case SWEEP_STATE_SENSOR_SWEEP_COMPLETE:
                    // Lists and bits are cleared together; the lists are rebuilt from scratch on
                    // every completed sweep.
                    uniqueComponents.SetAll(false);
                    HealthyComponents.Clear();
                    UnhealthyComponents.Clear();

                    TeamId gruntTeamId = grunt.GameMapComponentAttributes.TeamId.Value;
                    foreach (MapCell mc in sensorSweep.SensedCells)
                    {
                        List<GameMapComponent> list = mc.Register;
                        for (int i = 0; i < list.Count; i++)
                        {
                            GameMapComponent gmc = list.ElementAt(i);
                            TeamId gmcTeamId = gmc.GameMapComponentAttributes.TeamId.Value;
                            // For team players other than the grunt: an ally below its
                            // MaxInfluence and any enemy are unhealthy, and an ally at full
                            // influence is healthy. Example: for a TEAM_A grunt, an ally at 40/100
                            // is unhealthy, an ally at 100/100 is healthy and a TEAM_B component
                            // is unhealthy. Components whose TeamId is not a team player go in the
                            // healthy list.
                            if (gmc != grunt && gmcTeamId.IsTeamPlayer())
                            {
                                float gmcInfluence = gmc.GameMapComponentAttributes.Influence.GetValue();
                                float gmcMaxInfluence = gmc.GameMapComponentAttributes.MaxInfluence;
                                
                                // A component spanning several sensed cells appears in each cell's
                                // Register; the bit check keeps only its first entry.
                                if (gmcTeamId.Equals(gruntTeamId) && gmcInfluence < gmcMaxInfluence && !uniqueComponents.Get(gmc.Id)) {
                                    uniqueComponents.Set(gmc.Id, true);
                                    UnhealthyComponents.Add(gmc);
                                }
                                else if (!gmcTeamId.Equals(gruntTeamId) && !uniqueComponents.Get(gmc.Id)) {
                                    uniqueComponents.Set(gmc.Id, true);
                                    UnhealthyComponents.Add(gmc);
                                }
                                else if (gmcTeamId.Equals(gruntTeamId) && !uniqueComponents.Get(gmc.Id)) {
                                    uniqueComponents.Set(gmc.Id, true);
                                    HealthyComponents.Add(gmc);
                                }
                            }
                            else if (gmc != grunt && !uniqueComponents.Get(gmc.Id)) { 
                                // non-team components always go in the healthy list
                                uniqueComponents.Set(gmc.Id, true);
                                HealthyComponents.Add(gmc);
                            }
                        }
                    }

                    // set the state based on the sensor sweep results
                    if (UnhealthyComponents.Count > 0)
                    {
                        SweepState = SWEEP_STATE_SENSOR_ECHO;
                    }
                    else
                    {
                        SweepState = SWEEP_STATE_SENSOR_NO_ECHO;
                    }
                    break;
            }
            return SweepState;
        }
    }
}
