using UnityEngine;
using System;

public static class WeeklyPlant
{
    public static DayOfWeek FREEDAY = DayOfWeek.Friday;

    public static PlantType plantOfTheWeek
    {
        get
        {
            System.Random rnd;
            
            int year = DateTime.Now.Year;
            DateTime startOfYear = new DateTime(year, 1, 1);
            // Day count from 0, shifted so that weeks start on FREEDAY (a multiple of 7). Dividing by
            // 7 then gives a week number shared by all players on the same date.
            int presedentPlantDay = DateTime.Now.DayOfYear - 1 + (int)startOfYear.DayOfWeek - (int)FREEDAY;
            // Days before the first FREEDAY of the year wrap into the previous year's numbering and
            // seed.
            if (DateTime.Now.DayOfYear - 1 < ((int)FREEDAY - (int)startOfYear.DayOfWeek + 7) % 7)
            {
                year -= 1;
                presedentPlantDay += (int)new DateTime(year, 1, 1).DayOfWeek - (int)startOfYear.DayOfWeek;
                if (DateTime.IsLeapYear(year))
                {
                    presedentPlantDay += 366;
                }
                else
                {
                    presedentPlantDay += 365;
                }
            }

            int presedentPlantWeek = presedentPlantDay / 7;

            // The seed depends only on the week number and the year, so every device picks the
            // same plant for that week.
            int seed = presedentPlantWeek + year;

            rnd = new System.Random(seed);

            PlantType[] R_PLANTS = (PlantType[])Enum.GetValues(typeof(PlantType));
            
            return R_PLANTS[rnd.Next(0, R_PLANTS.Length)];
        }
    }

    public static void grant(Nursery nursery, SeedPasser seedpasser, DataPasser datapasser)
    {
        DateTime prevFreeDay = DateTime.Now.Date;
        // Steps back to the most recent FREEDAY, which is today if today is FREEDAY.
        for (; prevFreeDay.DayOfWeek != FREEDAY; prevFreeDay = prevFreeDay.AddDays(-1)) ;

        TimeSpan sincePrevFreeDay = DateTime.Now - prevFreeDay;
        TimeSpan sinceLastGrantedFreePlant = DateTime.Now - datapasser.lastFreeSeedling;

        // If the last grant came after the most recent FREEDAY midnight, this week's plant has
        // already been given.
        if (sincePrevFreeDay > sinceLastGrantedFreePlant)
        {
            return;
        }

        nursery.popupFreeSeedling(plantOfTheWeek);
        seedpasser.seedCount[plantOfTheWeek] += 1;
        DataManager.SaveSeedCounts(seedpasser);

        // The time is saved after the seeds are saved, so a grant is not recorded until its seeds
        // have been stored.
        datapasser.lastFreeSeedling = DateTime.Now;
        DataManager.SaveLocks(datapasser);

        nursery.markDirty();
    }
}
