/*
 * Formats a number into the progress text as a rounded value, a duration or a percentage.
 */
using System;
using TMPro;
using UnityEngine;

public class Statistic : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI _title;
    [SerializeField] TextMeshProUGUI _progress;

	void Start()
	{
		
	}

    public void SetDouble(double value, int precision = 0)
    {
        value = Math.Round(value, precision);
        _progress.text = $"{value}";
    }

    public void SetTime(double seconds)
    {
        string value;
        // Example: 7200 s shows "2 h", 5400 s shows "1 h", and 3599 s shows "59 min".
        if (seconds >= 3600)
        {
            value = $"{Math.Floor(seconds/3600)} h";
        }
        else
        {
            value = $"{Math.Floor(seconds/60)} min";
        }
        _progress.text = value;
    }

    public void SetPercentage(double value, double max, bool includeRatio = true)
    {
        // A max of 0 shows 0% instead of dividing. A value of 3 out of 4 shows "75% (3/4)".
        double percentage = max == 0 ? 0 : value / max;
        percentage = Math.Round(percentage * 100, 0);
        string stringRatio = includeRatio ? $"({value}/{max})" : "";
        _progress.text = $"{percentage}% {stringRatio}";
    }

    void Update()
	{
		
	}
}
