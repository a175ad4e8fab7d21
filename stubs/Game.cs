// Stand-in for the game's assembly: a garment catalogue and a loader of what the character wears.
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._ReusableScripts.Materiales;
using UnityEngine;

namespace Assets._ReusableScripts.Materiales
{
    public class MaterialParaRopaData
    {
        public int id;
    }

    public class CopiaDeMaterialData
    {
        public Color color;
        public int renderQueueAdicion;
    }

    public class SlotDeMaterialDeRopa
    {
        public readonly int materialId;
        public bool añadirUnaCopia;
        public int materialSlot;
        public CopiaDeMaterialData nextCopiaData;

        public SlotDeMaterialDeRopa(int materialId)
        {
            this.materialId = materialId;
        }
    }
}

namespace Assets._ReusableScripts.CuchiCuchi.Ropa
{
    public class ConjuntoDeRopaLoader : MonoBehaviour
    {
    }

    public class PiezaDeRopaBase
    {
        public int id;
        public IReadOnlyList<SlotDeMaterialDeRopa> slots;
    }

    public class PiezaDeRopa : PiezaDeRopaBase
    {
    }

    // The flag of Usando and RemovePieza is not used here.
    public class PiezasDeRopaLoader : MonoBehaviour
    {
        public readonly List<PiezaDeRopaBase> puestas = new List<PiezaDeRopaBase>();

        public bool Usando(int id, bool flag) => puestas.Exists(p => p.id == id);

        public bool RemovePieza(int id, bool flag, out PiezaDeRopaBase removed)
        {
            removed = puestas.Find(p => p.id == id);
            return puestas.Remove(removed);
        }

        // Loading yields once before the piece is worn.
        public IEnumerator AddPiezaAsync<TBase, T>(int id, IReadOnlyList<SlotDeMaterialDeRopa> slots, Action<TBase> onAdded)
            where TBase : PiezaDeRopaBase
            where T : TBase, new()
        {
            yield return null;
            var pieza = new T { id = id, slots = slots };
            puestas.Add(pieza);
            onAdded(pieza);
        }
    }
}

namespace Assets._ReusableScripts.Miscellaneous
{
    public class GeneradorDeConjuntosDeRopaAleatoriosFemeninos
    {
        // Garment id to its material ids; an unknown garment has none.
        static readonly Dictionary<int, int[]> materialesPorPrenda = new Dictionary<int, int[]>
        {
            { 1, new[] { 10, 11, 12, 13 } },
            { 2, new[] { 20, 21 } },
            { 3, new[] { 30, 31, 32 } }
        };

        public void LoadMaterialesParaPrenda(int id, List<MaterialParaRopaData> materiales)
        {
            if (materialesPorPrenda.TryGetValue(id, out var ids))
            {
                foreach (var material in ids)
                {
                    materiales.Add(new MaterialParaRopaData { id = material });
                }
            }
        }
    }
}
