/*
 * Value-type settings record. Assigning it copies the fields, but both lists stay shared
 * references.
 */
using System;
using System.Collections.Generic;

namespace setp
{
    public struct Settings_Sw
    {
        public string AppVersion { get; set; }
        private double stepsPerUnit;
        private double unitsPerStep;
        /// <summary>
        /// The two step properties are reciprocals, and setting either one recomputes the other.
        /// UnitsPerStep = 0.5 gives StepsPerUnit = 2. Setting 0 makes the other value positive
        /// infinity.
        /// </summary>
        public double UnitsPerStep { get { return unitsPerStep; } set { unitsPerStep = value; stepsPerUnit = 1.0 / value; } }
        public double StepsPerUnit { get { return stepsPerUnit; } set { stepsPerUnit = value; unitsPerStep = 1.0 / value; } }

        public double OffsetHighestAttenuation { get; set; }
        public double MaxPower { get; set; }
        public double MinPower { get; set; }
        public string MeasurementUnitsText { get; set; }

        public Boolean UseAbsoluteMeasUnits { get; set; }
        public int TrackTickCount { get; set; }

        public HOME_POSITION HomePosition { get; set; }
        public List<int> ListCalibrationButtonNames { get; set; }
        public bool RotateContinuousEnabled { get; set; }
        public Int32 QuarterNum { get; set; }
        public bool AutoMoveOnEnter { get; set; }
        public bool AutoMoveOnTrackBarChange { get; set; }
        public bool UseAbsoluteMeasUnitsForPresets { get; set; }
        public bool RacalculatePresetValues { get; set; }
        public List<Double> ListPresetButtonValues { get; set; }
    }
}
