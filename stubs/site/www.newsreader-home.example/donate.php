<!DOCTYPE html><html><head><meta charset="utf-8"><title>Donate</title></head><body><h1>Donate</h1></body></html>
