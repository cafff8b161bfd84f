/*
 * Generates one system's planets from a tier. The tier sets a range for the planet count and, for
 * each planet, ranges for size and distance, and each result becomes a Planet in the public list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SolarSystem{

    public List<Planet> Planets = new List<Planet>();
    int tier = 0;

    int minPlanets, maxPlanets;
    int planetSize, planetDistance;

    public void Init(int initTier)
    {
        tier = initTier;
        PopulateSystem(initTier);
    }

    void PopulateSystem(int inTier)
    {
        switch(inTier)
        {
            // Tier 0 returns with an empty list, which SolarSystemManager uses as the home system.
            case 0:
                return;

            case 1:
                minPlanets = 1;
                maxPlanets = 3;
                break;

            case 2:
                minPlanets = 2;
                maxPlanets = 5;
                break;

            case 3:
                minPlanets = 3;
                maxPlanets = 7;
                break;

            case 4:
                minPlanets = 5;
                maxPlanets = 8;
                break;
        }

        // Integer Random.Range leaves out its upper bound, hence the +1: tier 2 gives 2 to 5
        // planets.
        int numPlanets = Random.Range(minPlanets, maxPlanets + 1);

        for (int i = 0; i < numPlanets; ++i)
        {
            // The same exclusive bound applies here: tier 2 sizes are 1 to 3 with distances of 30
            // to 120 seconds, and only tier 4 allows size 5.
            switch (inTier)
            {
                case 1:
                    planetSize = Random.Range(1, 3);
                    planetDistance = Random.Range(30, 61);
                    break;
                case 2:
                    planetSize = Random.Range(1, 4);
                    planetDistance = Random.Range(30, 121);
                    break;
                case 3:
                    planetSize = Random.Range(2, 5);
                    planetDistance = Random.Range(60, 121);
                    break;
                case 4:
                    planetSize = Random.Range(2, 6);
                    planetDistance = Random.Range(90, 181);
                    break;
            }

            AddPlanet(planetDistance, planetSize);
        }
    }

    void AddPlanet(int distance, int size)
    {
        Planet newPlanet = new Planet();
        newPlanet.Init(distance, size);
        Planets.Add(newPlanet);
    }
}
