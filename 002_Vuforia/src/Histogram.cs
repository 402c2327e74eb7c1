/*
 * Accumulates samples into fixed-width bins on both sides of zero, spreading each sample over the
 * bins its window covers and tracking the fullest bin. Bins 0 and up live in positiveValues; bins
 * -1 and down live in negativeValues at index -bin-1. AddToBin grows a list when that is allowed,
 * and EstimatedMean takes a weighted average of the bins around the fullest one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

class Histogram
{
    const float twoPI = 2 * Mathf.PI;
    /// <summary>
    /// Equals 1/(π·sampleWidth), so AreaUnderCurve over one whole bin gives 1/sampleWidth, for
    /// example 0.25 for a width of 4.
    /// </summary>
    readonly float areaNormalize;
    readonly List<float> positiveValues, negativeValues;
    /// <summary>
    /// Measured in bins, not sample units: AddSample scales the position by invBinSize but not the
    /// width.
    /// </summary>
    readonly float sampleWidth;
    readonly float halfSampleWidth;
    readonly float binSize;
    readonly float invBinSize;
    /// <summary>
    /// When false, weight falling outside the existing bins is dropped instead of growing the
    /// lists.
    /// </summary>
    readonly bool allowMoreBins;
    /// <summary>
    /// Bin index (possibly negative) and total of the largest bin seen so far.
    /// </summary>
    int globalMaxIndex;
    float globalMaxValue;

    /// <summary>
    /// Starts with startBins zeroed bins on each side, so bins -startBins to startBins-1 exist.
    /// </summary>
    public Histogram(float binSize, int startBins, float sampleWidth, bool allowMoreBins)
    {
        this.sampleWidth = sampleWidth;
        this.binSize = binSize;
        this.allowMoreBins = allowMoreBins;
        this.invBinSize = 1.0f / binSize;
        this.halfSampleWidth = sampleWidth * 0.5f;
        this.areaNormalize = 1.0f / (Mathf.PI * sampleWidth);

        this.positiveValues = new List<float>(startBins);
        this.negativeValues = new List<float>(startBins);

        for (int i = 0; i < startBins; i++)
        {
            positiveValues.Add(0);
            negativeValues.Add(0);
        }
    }

    /// <summary>
    /// Integral of (1 + cos 2πx)/sampleWidth from min to max in bin units, computed from its
    /// antiderivative 0.5(2πx + sin 2πx)/(π·sampleWidth).
    /// </summary>
    float AreaUnderCurve(float min, float max)
    {
        float realMin = min * twoPI;
        float realMax = max * twoPI;
        float floor = 0.5f * (realMin + Mathf.Sin(realMin));
        float ceil = 0.5f * (realMax + Mathf.Sin(realMax));
        float result = (ceil - floor) * this.areaNormalize;

        return result;
    }

    /// <summary>
    /// Returns zero until some bin exceeds 0.01. Otherwise it averages the bin indices from
    /// globalMaxIndex-6 to globalMaxIndex+5, weighted by their totals, then adds half a bin to
    /// reach the bin centre and converts to sample units. For example, weight only in bin 2 with
    /// binSize 0.5 gives (2 + 0.5) × 0.5 = 1.25.
    /// </summary>
    public float EstimatedMean
    {
        get
        {
            if (globalMaxValue <= 0.01f)
            {
                return 0.0f;
            }

            int minIndex = globalMaxIndex - 5 - 2 + 1;
            int maxIndex = globalMaxIndex + 5;
            float totalSampleWeight = 0;
            float weightedSum = 0;

            for (int i = minIndex; i <= maxIndex; i++)
            {
                // Bins that do not exist yet count as zero through ValueAt.
                float weight = ValueAt(i);
                totalSampleWeight += weight;
                weightedSum += i * weight;
            }

            return (weightedSum / totalSampleWeight + 0.5f) * this.binSize;
        }
    }

    /// <summary>
    /// Maps a bin to its list and slot, for example bin 3 to positiveValues[3] and bin -1 to
    /// negativeValues[0], and reports whether that slot exists yet.
    /// </summary>
    bool ListIndex(int binIndex, out int listIndex, out List<float> list)
    {
        if (binIndex >= 0)
        {
            list = this.positiveValues;
            listIndex = binIndex;
        }
        else
        {
            list = this.negativeValues;
            listIndex = -binIndex - 1;
        }

        return listIndex < list.Count;
    }

    float ValueAt(int binIndex)
    {
        List<float> list;
        int listIndex;

        bool success = ListIndex(binIndex, out listIndex, out list);

        if (success)
        {
            return list[listIndex];
        }

        return 0;
    }

    /// <summary>
    /// Converts the position to bin units and spreads a window of sampleWidth bins around it.
    /// </summary>
    public void AddSample(float position)
    {
        position *= this.invBinSize;

        float minPosition = position - halfSampleWidth;
        float maxPosition = position + halfSampleWidth;

        int firstBinIndex = Mathf.FloorToInt(minPosition);
        int lastBinIndex = Mathf.CeilToInt(maxPosition);

        // A window inside one bin gives it the full weight of 1; for example, width 0.5 at 2.3
        // spans 2.05 to 2.55, so floor is 2, ceil is 3, and bin 2 gets 1.
        if (firstBinIndex + 1 == lastBinIndex)
        {
            AddToBin(firstBinIndex, 1.0f);
            return;
        }

        {
            float min, max;
            min = minPosition;
            max = (float)firstBinIndex + 1;
            float pct = AreaUnderCurve(min, max);
            AddToBin(firstBinIndex, pct);
        }

        // Full bins strictly between the two partial ones; for example, a window from 1.5 to 4.5
        // has partial bins 1 and 4 and full bins 2 and 3, each getting 1/sampleWidth.
        for (int b = firstBinIndex + 1; b < lastBinIndex - 1; b++)
        {
            float min, max;
            min = b;
            max = b + 1;

            float pct = AreaUnderCurve(min, max);

            AddToBin(b, pct);
        }

        {
            float min, max;
            min = (float)lastBinIndex - 1;
            max = maxPosition;
            float pct = AreaUnderCurve(min, max);
            AddToBin(lastBinIndex - 1, pct);
        }
    }

    /// <summary>
    /// Prints bins from most negative to most positive, each as value × 100 truncated to an integer
    /// and right-aligned to five characters, separated by " | "; the final Length -= 3 removes the
    /// trailing separator.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.EnsureCapacity((negativeValues.Count + positiveValues.Count) * 8);

        for (int i = negativeValues.Count - 1; i >= 0; i--)
        {
            string n = ((int)(negativeValues[i] * 100)).ToString();
            if (n.Length < 5)
            {
                sb.Append(new string(' ', 5 - n.Length));
            }

            sb.Append(n).Append(" | ");
        }

        for (int i = 0; i < positiveValues.Count; i++)
        {
            string p = ((int)(positiveValues[i] * 100)).ToString();
            if (p.Length < 5)
            {
                sb.Append(new string(' ', 5 - p.Length));
            }

            sb.Append(p).Append(" | ");
        }
        sb.Length -= 3;
        return sb.ToString();
    }

    /// <summary>
    /// Adds value to a bin. When the bin lies past the end of its list and allowMoreBins is set,
    /// the target size starts at twice the capacity (at least 1) and doubles until it covers the
    /// slot, and new slots are zero. For example, capacity 8 with slot 20 grows to 32.
    /// </summary>
    void AddToBin(int binIndex, float value)
    {
        List<float> list;
        int listIndex;

        bool success = this.ListIndex(binIndex, out listIndex, out list);

        if (!success)
        {
            if (!this.allowMoreBins)
            {
                return;
            }

            int oldCount = list.Count;
            int newCount = Math.Max(list.Capacity * 2, 1);

            while (newCount <= listIndex)
            {
                newCount *= 2;
            }

            list.Capacity = newCount;

            while (oldCount < newCount)
            {
                list.Add(0);
                oldCount++;
            }
        }

        float v = list[listIndex] + value;

        list[listIndex] = v;

        // On a tie the earlier peak is kept, because only a strictly larger total moves it.
        if (v > this.globalMaxValue)
        {
            this.globalMaxValue = v;
            this.globalMaxIndex = binIndex;
        }
    }
}
