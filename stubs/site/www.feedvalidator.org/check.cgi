<!DOCTYPE html><html><head><meta charset="utf-8"><title>Feed Validator</title></head><body><h1>Feed Validator</h1></body></html>
