/*
 * Keeps a growable byte list that is read and written bit by bit through a cursor counted in bits.
 * The cursor-based Read and Write methods pass the cursor to the overloads that take an explicit
 * start bit, then advance the cursor by the bits used, so values must be read back in the order
 * and widths they were written. Byte-array transfers first round the cursor up to a byte boundary.
 * writtenBits records the furthest bit any write has reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IOBits {
    private int pointer;
    private int writtenBits;
    private List<byte> bytes = new List<byte>();
    public IOBits() {
        bytes = new List<byte>();
        pointer = 0;
    }
    /// <summary>
    /// Copies the given bytes with the cursor at zero; writtenBits stays 0, so GetTotalBits reports
    /// no bits until something is written.
    /// </summary>
    public IOBits(byte[] bytes) {
        this.bytes = new List<byte>(bytes);
        pointer = 0;
    }

    public byte[] ToBytes() => bytes.ToArray();
    public static IOBits FromBytes(byte[] bytes) {
        IOBits ioBits = new IOBits();
        ioBits.bytes.AddRange(bytes);
        return ioBits;
    }

    public void SetCurrentPointer(int bitIndex) => pointer = bitIndex;
    public void ResetPointer() => pointer = 0;
    public int GetBitIndex() => pointer;
    public int GetByteIndex() => pointer / 8;
    public int GetTotalBits() => writtenBits;
    public int GetTotalBytes() => bytes.Count;
    private void SetBit(int byteIndex, int bitPosition, bool state) {
        bytes[byteIndex] = bytes[byteIndex].SetBit(bitPosition, state);
    }
    private bool GetBit(int byteIndex, int bitPosition) => bytes[byteIndex].GetBit(bitPosition);


    
    public void WriteFloat(float valueToWrite) {
        WriteFloat(pointer, valueToWrite);
        pointer += 32;
    }
    public float ReadFloat() {
        float f = ReadFloat(pointer);
        pointer += 32;
        return f;
    }

    public void WriteBits(byte bitsToWrite, int valueToWrite) {
        WriteBits(pointer, bitsToWrite, valueToWrite);
        pointer += bitsToWrite;
    }
    public int ReadBits(byte bitsToRead) {
        int i = ReadBits(pointer, bitsToRead);
        pointer += bitsToRead;
        return i;
    }

    public void WriteBytes(byte[] bytesToWrite) {
        // Rounds the cursor up to the next whole byte, so bit 13 becomes 2 * 8 = 16 and the array
        // starts on a byte boundary.
        pointer = (pointer / 8f).CeilInt() * 8;
        WriteBytes(pointer, bytesToWrite);
        pointer += bytesToWrite.Length * 8;
    }
    public byte[] ReadBytes(int bytesToRead) {
        pointer = (pointer / 8f).CeilInt() * 8;
        byte[] r = ReadBytes(pointer, bytesToRead);
        pointer += bytesToRead * 8;
        return r;
    }

    public void WriteFloat(int fromBitIndex, float valueToWrite) {
        // Reinterprets the float's 32 bits as an int through BitConverter, so ReadFloat can
        // rebuild the value from the same bits.
        int value = BitConverter.ToInt32(BitConverter.GetBytes(valueToWrite), 0);
        WriteBits(fromBitIndex, 32, value);
    }
    public float ReadFloat(int fromBitIndex) {
        return BitConverter.ToSingle(BitConverter.GetBytes(ReadBits(fromBitIndex, 32)), 0);
    }
    public void WriteBits(int fromBitIndex, byte bitsToWrite, int valueToWrite) {
        // Grows the list to the bytes the bits reach. For example, 8 bits from bit 4 cover bytes 0
        // and 1, and (4 + 8 + 7) / 8 = 2.
        int maxBytes = (fromBitIndex + bitsToWrite + 7) / 8;
        while (maxBytes > bytes.Count) {
            bytes.Add(0);
        }
        int byteIndex = fromBitIndex / 8;
        int bitIndex = fromBitIndex - (byteIndex * 8);

        // Bit i of the value goes to the i-th position after the start, carrying into the next
        // byte when the position within the byte reaches 8.
        for (int i = 0; i < bitsToWrite; i++) {
            SetBit(byteIndex, bitIndex, valueToWrite.GetBit(i));
            bitIndex++;
            if(bitIndex == 8) {
                byteIndex++;
                bitIndex = 0;
            }
        }
        // Only raises the high-water mark, so rewriting earlier bits never shrinks the reported
        // total.
        writtenBits = (writtenBits).Max(fromBitIndex + bitsToWrite);
    }
    public int ReadBits(int fromBitIndex, byte bitsToRead) {
        int i = 0;
        int byteIndex = fromBitIndex / 8;
        int bitIndex = fromBitIndex - (byteIndex * 8);
        for (int j = 0; j < bitsToRead; j++) {
            i = i.SetBit(j, GetBit(byteIndex, bitIndex));
            bitIndex++;
            if (bitIndex == 8) {
                byteIndex++;
                bitIndex = 0;
            }
        }
        return i;
    }

    public byte[] ReadBytes(int fromBitIndex, int bytesToRead) {
        // The start is rounded up to a whole byte, so any bits of a partly filled byte before it
        // are skipped.
        int byteIndex = (fromBitIndex / 8f).CeilInt();
        return bytes.GetRange(byteIndex, bytesToRead).ToArray();
    }
    public void WriteBytes(int fromBitIndex, byte[] bytesToWrite) {
        int byteIndex = (fromBitIndex / 8f).CeilInt();
        int maxByteIndex = byteIndex + bytesToWrite.Length;
        while (maxByteIndex > bytes.Count) {
            bytes.Add(0);
        }
        writtenBits = writtenBits.Max(maxByteIndex * 8);

        for (int i = 0; i < bytesToWrite.Length; i++) {
            bytes[byteIndex+i] = bytesToWrite[i];
        }
    }
}
