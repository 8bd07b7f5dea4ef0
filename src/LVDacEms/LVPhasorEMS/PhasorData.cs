using System;
using System.Collections;

using RaltaLia.Acq;

namespace RaltaLia.LVDacEms.LVPhasorEms
{
	[Serializable()]
	internal class PhasorData : LVAcqData
	{
        //32bits par donnée // Nombre de valeurs par datas
        private const int NB_BYTES = 96;
		/// <summary>
		/// Nombre de données reçues par le module
		/// </summary>
		public const int NBR_DATA = 3;

		#region Constructors and Destructors
        // Tjs à 350
		public PhasorData()
            : base(LVAcqDataType.PhasorData, NB_BYTES)
		{
        }

		#endregion Constructors and Destructors


		// Encapsulation
		#region LVAcqData : Public Methods

		public override object Clone()
		{
            PhasorData clone = new PhasorData();
            // Copies the bytes into the clone's own buffer, so the clone does not share the mData
            // array.
            this.mData.CopyTo(clone.mData, 0);
			return clone;
		}
		#endregion LVAcqData : Public Methods

		// Encapsulation
		#region LVPhasorEmsData : Public Methods

        public ArrayList GetAllChannels()
        {
            ArrayList arList = new ArrayList();
            // 8, c'est le nombre de canaux possible sur un module (E1-4 I1-4)
            for (int i = 0; i < 8; i++)
            {
                arList.Add(GetData(i));
            }

            return arList;
        }

        // Obtenir une donnée donnée
        // Array de float
        unsafe private float[] GetData(int channel)
        {
            float value = 0f;
            short size = NBR_DATA;
            float[] data = new float[size];
            // 8 = nbr de canaux max
            if (channel < 8)
            {
                int bytePos = 0;
                // Dans l'ordre des valeurs envoyées
                // freq / mag / phase
                for (int j = 0; j < size; j++)
                {
                    // Float j of channel c starts at byte (c*3 + j)*4. For example, channel 2,
                    // value 1 gives 28.
                    bytePos = j * 4 + channel * 3 * 4;

                    float* p = &value;
                    // Attention, l'ordre donne la signification des valeurs
                    *(((byte*)p) + 0) = mData[bytePos];
                    *(((byte*)p) + 1) = mData[bytePos + 1];
                    *(((byte*)p) + 2) = mData[bytePos + 2];
                    *(((byte*)p) + 3) = mData[bytePos + 3];
                    data.SetValue(value, j);
                }
            }
            return data;
        }
        #endregion LVPhasorEmsData : Public Methods
    }
}
